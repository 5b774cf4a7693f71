/*
 * Cross-fades the AmplifyColorEffect lookup texture whenever the display layer or mode changes.
 * OnEnable subscribes to DisplayStateManager and applies the current state right away; OnDisable
 * unsubscribes. Each change picks the matching StateLUT as the blend target and tweens BlendAmount
 * to 1. When the tween ends, the target is promoted to the main LUT and the blend is reset to 0.
 */
namespace Assets.Code.Components.Interface
{
    using DG.Tweening;
    using System;
    using System.Linq;
    using UnityEngine;
    
    [RequireComponent(typeof(AmplifyColorEffect))]
    public class StateColorGrading : MonoBehaviour
    {
        public float TransitionDuration;

        public StateLUT[] StateLUTs;

        private AmplifyColorEffect sfx;

        protected void OnEnable()
        {
            this.sfx = this.GetComponent<AmplifyColorEffect>();
            SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.DisplayStateChanged += this.OnStateChanged;
            this.OnStateChanged(SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.CurrentDisplayLayer, SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.CurrentDisplayMode);
        }

        protected void OnDisable()
        {
            // Checks the singleton before unsubscribing, so teardown does not touch a manager that
            // no longer exists.
            if (SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance)
                SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.DisplayStateChanged -= this.OnStateChanged;
        }

        public virtual void OnStateChanged(DisplayLayerType layer, DisplayModeType mode)
        {
            // Both layer and mode must match; if several entries match, the first in the array
            // wins.
            var lut = this.StateLUTs.FirstOrDefault(s =>
            {
                return s.Layer == layer && s.Mode == mode;
            });

            // With no match the blend target is null, so the effect blends toward having no lookup
            // texture.
            this.sfx.LutBlendTexture = lut == null ? null : lut.LUT;

            DOTween.To(() => this.sfx.BlendAmount, x => this.sfx.BlendAmount = x, 1, this.TransitionDuration).OnComplete(() =>
            {
                // Promoting the blend texture and zeroing the amount together keeps the visible
                // result the same while freeing the blend slot for the next change.
                this.sfx.LutTexture = this.sfx.LutBlendTexture;
                this.sfx.BlendAmount = 0;
            });
        }
    }

    [Serializable]
    public class StateLUT
    {
        public DisplayLayerType Layer;
        public DisplayModeType Mode;
        public Texture LUT;
    }
}
