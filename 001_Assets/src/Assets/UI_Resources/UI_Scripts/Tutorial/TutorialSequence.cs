/*
 * Asset holding a named, ordered list of step configs that TutorialManager plays from first to
 * last.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Tutorial
{
    [CreateAssetMenu(fileName = "Tutorial Sequence", menuName = "Tutorial/Sequence", order = 1)]
    public class TutorialSequence : ScriptableObject
    {
        public string Name;
        public List<TutorialStepConfig> Steps = new List<TutorialStepConfig>();
    }
}
