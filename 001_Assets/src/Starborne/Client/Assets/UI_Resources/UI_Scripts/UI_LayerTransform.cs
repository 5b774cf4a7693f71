/*
 * Labels a RectTransform with a sorting layer value; RequireComponent ensures that the cast in the
 * RectTransform property succeeds.
 */
using Assets.UI_Resources.UI_Scripts;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts
{
    [RequireComponent(typeof(RectTransform))]
    public class UI_LayerTransform : MonoBehaviour
    {
        public RectTransform RectTransform => (RectTransform) transform;
        public UI_Manager.SortingLayers LayerTransformType;
    }
}
