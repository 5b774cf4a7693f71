/*
 * Inspector settings for the building queue view; when ScaleDownEmptyQueueContainer is on, the
 * presenter sets the parent container to one of the two heights.
 */
using Assets.Code.Components.Interface;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class BuildingQueuePanel : QueuePanel
    {
        public bool ScaleDownEmptyQueueContainer;

        [ShowIf("ScaleDownEmptyQueueContainer")]
        public float HeightWithItems = 160;

        [ShowIf("ScaleDownEmptyQueueContainer")]
        public float HeightWithoutItems = 30;
    }
}
