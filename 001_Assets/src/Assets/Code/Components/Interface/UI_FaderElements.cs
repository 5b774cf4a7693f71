/*
 * Fades a set of sprites and TextMeshPro texts together in one DOTween sequence, activating
 * VisualsRoot before a fade-in and deactivating it after a fade-out. Completion is not attached to
 * the sequence: a separate delayed call runs the caller's callback, the deactivation and the fade
 * event. Clear kills both the sequence and that call, so a new Fade cancels the pending completion
 * of the previous one.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Assets.Code.Components.Interface {
	public class UI_FaderElements: UI_FaderBase {

        public SpriteRenderer[]  Sprites;
        public TextMeshProUGUI[] Texts;

        [Header("Visuals Fade")]
        public Ease     VisualsFadeEase     = Ease.Linear;
        public float    VisualsFadeDuration = 0.3f;

        /// <summary>
        /// Delayed call that stands in for the sequence's completion; kept so Clear can cancel it.
        /// </summary>
        private Tween _completeCall;

        public override void OnValidate () {
        }

        /// <summary>
        /// Kills the tween sequence and the DelayedCall already queued by Fade.
        /// </summary>
        public override void Clear () {
            _fadeSequence.Kill(false);
            _completeCall.Kill(false);
        }


        internal override void Fade (bool fadeOut, TweenCallback callBack = null, bool forceStartValue = false, float duration = -1f, float delay = 0f, Ease ease = Ease.Unset) {
            Clear();

            _fadeSequence = DOTween.Sequence();

            if(duration < 0f) {
                duration = VisualsFadeDuration;
            }

            if(ease == Ease.Unset) {
                ease = VisualsFadeEase;
            }

            var startAlpha  = !fadeOut ? 0f : 1f;
            var targetAlpha = !fadeOut ? 1f : 0f;

            TweenCallback actionAfterComplete = () => {};

            if(callBack != null) {
                actionAfterComplete += callBack;
            }

            if(fadeOut)
                actionAfterComplete += Disable;

            if(fadeOut)
                actionAfterComplete += InvokeFadeOutEvent;
            else
                actionAfterComplete += InvokeFadeInEvent;

            // A fade-in always activates the root at once; this class has no option to keep it
            // untouched.
            if(!fadeOut)
                VisualsRoot.SetActive(true);

            // Every tween is inserted at time 0 with the same delay, duration and ease, so all
            // elements fade in parallel.
            foreach(var sprite in Sprites) {
                if(forceStartValue)
                    Extras.Alpha(sprite, startAlpha);

                _fadeSequence.Insert(0f, sprite.DOFade(targetAlpha, duration).SetEase(ease).SetDelay(delay));
            }

            foreach(var text in Texts) {
                if(forceStartValue)
                    text.alpha = startAlpha;

                _fadeSequence.Insert(0f, text.DOFade(targetAlpha, duration).SetEase(ease).SetDelay(delay));
            }

            // Fires after delay plus duration, e.g. 0.1 + 0.3 = 0.4 seconds; the true argument
            // makes this timer ignore Time.timeScale.
            _completeCall = DOVirtual.DelayedCall(delay + duration, actionAfterComplete, true);
        }


        private void Disable () {
            VisualsRoot.SetActive(false);
        }

        private void Restore () {
            VisualsRoot.SetActive(true);
        }
	}
}
