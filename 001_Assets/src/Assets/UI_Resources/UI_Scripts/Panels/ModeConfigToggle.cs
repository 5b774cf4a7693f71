/*
 * Control bound to one DisplayModeType that asks the shared DisplayStateManager singleton to
 * switch to that mode, and whose LoopTrough flag drives the visibility of its highlight image.
 */
namespace Assets.UI_Resources.UI_Scripts.Panels
{
    using Assets.Code.Components.Interface;
    using Starborne.Client.Assets.Code.Components.Helpers;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ModeConfigToggle : MonoBehaviour
    {
        public DisplayModeType Mode;
        public TextMeshProUGUI Label;
        public HoverTooltip Tooltip;
        public ClickHandler LeftClickHandler;
        public ClickHandler RightClickHandler;
        public Assets.Code.Components.Interface.InputControl.InputContext InputContext;
        public Image HighlightImage;
        public Image ToggleImage;

        /// <summary>
        /// This starts false, but the highlight image only changes when the setter runs.
        /// </summary>
        private bool _loopTrough = false;

        public bool LoopTrough
        {
            get
            {
                return _loopTrough;
            }
            set
            {
                _loopTrough = value;
                // The highlight is shown exactly when the flag is true, so HighlightImage must be
                // assigned before setting.
                HighlightImage.enabled = value;
            }
        }

        public void ChangeMode()
        {
            Debug.Log("Goto " + Mode);
            SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.ChangeMode(Mode);
        }
    }
}
