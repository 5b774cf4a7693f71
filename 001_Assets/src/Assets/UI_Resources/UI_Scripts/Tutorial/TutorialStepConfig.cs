/*
 * Asset describing one tutorial step: the registered trigger it targets, the billboard text,
 * position and avatar, and the flags TutorialManager applies when the step starts.
 */
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Tutorial
{
    [CreateAssetMenu(fileName = "Tutorial Step Config", menuName = "Tutorial/Step Config", order = 1)]
    public class TutorialStepConfig : ScriptableObject
    {
        public string StepTriggerName;
        public string Description;

        [Tooltip("Position in ClipSpace:\nCenter is (0,0), Top-Right Corner is (1, 1)")]
        public Vector2 Position;

        public string AvatarName = "Adviser";

        public bool DisableCameraControl;
        public bool DismissCurrentExclusive;
        public bool DismissCurrentExclusiveWithCellSelection;
        public bool DismissCurrentDialog;
        public bool ShowTutorialPainter;
    }
}
