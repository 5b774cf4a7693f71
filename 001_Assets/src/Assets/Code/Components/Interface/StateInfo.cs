/*
 * Shows the current display layer and mode as a two-line label. On a state change it runs a chain
 * of Fade calls, each started from the previous one's completion callback: the new text is set
 * between the first and second fade, and the third fade is passed StateInfoDisplayDuration.
 */
using UnityEngine;
using TMPro;
using DravaRix;

namespace Assets.Code.Components.Interface {
    public class StateInfo : ViewElement {
        [Header("State Information")]
        public TextMeshProUGUI Label;
        public float StateInfoDisplayDuration;

        public override void OnEnable() {
            base.OnEnable();
            // Sets the label straight from DisplayStateManager on enable, with no fading, so it
            // shows the current state without waiting for the next change.
            SetLabel(DisplayStateManager.Instance.CurrentDisplayLayer, DisplayStateManager.Instance.CurrentDisplayMode);
        }

        public override void OnStateChanged(DisplayLayerType layer, DisplayModeType mode) {
            Fade(true, () => {
                SetLabel(layer, mode);
                Color(this, false, 1f);
                Fade(false, () =>
                    Fade(true, null, false, -1f, StateInfoDisplayDuration)
                );
            });
        }

        void SetLabel(DisplayLayerType layer, DisplayModeType mode) {
            // Each enum name goes through SplitCamelCase, with the layer on the first line and the
            // mode on the second.
            Label.text = layer.ToString().SplitCamelCase() + "\n" + mode.ToString().SplitCamelCase();
        }
    }
}
