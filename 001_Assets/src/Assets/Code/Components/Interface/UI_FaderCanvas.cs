/*
 * Shows and hides VisualsRoot by tweening the alpha of a CanvasGroup, on top of the
 * activate-and-deactivate behaviour of UI_FaderBase. Fade raises the matching pre-fade event, then
 * FadeIn or FadeOut resets the shared _fadeSequence through Clear, fills unset arguments from the
 * inspector values and appends one DOFade whose completion runs the fade event and the caller's
 * callback. Fading in activates VisualsRoot before the tween, while fading out deactivates it only
 * when the tween completes.
 */
using DG.Tweening;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Assets.Code.Components.Interface
{
    public class UI_FaderCanvas : UI_FaderBase
    {
        public CanvasGroup VisualsFadeCanvasGroup;
        
        [Header("Visuals Fade")]
        public Ease VisualsFadeEase = Ease.Linear;
        public float VisualsFadeDuration = 0.3f;

        public override void OnValidate()
        {
            if (!VisualsFadeCanvasGroup)
                Debug.LogError("VisualsFadeCanvasGroup is not assigned", gameObject);
        }

        public override void Clear()
        {
            _fadeSequence.Kill();
            _fadeSequence = DOTween.Sequence();
        }

        internal override void Fade(bool fadeOut, TweenCallback callBack = null, bool forceStartValue = false,
            float duration = -1, float delay = 0, Ease ease = Ease.Unset)
        {
            if (fadeOut)
            {
                InvokePreFadeOutEvent();
                FadeOut(callBack, forceStartValue, duration, delay, ease);
            }
            else
            {
                InvokePreFadeInEvent();
                FadeIn(callBack, forceStartValue, duration, delay, ease);
            }
        }

        private void FadeIn(TweenCallback callBack = null, bool forceStartValue = false,
            float duration = -1, float delay = 0, Ease ease = Ease.Unset)
        {
            Clear();

            Restore(); // we want this to reactivate the game object if it inactive

            // A negative duration means use the inspector value: with the field defaults, -1
            // becomes 0.3 seconds and Ease.Unset becomes Ease.Linear.
            if (duration < 0)
                duration = VisualsFadeDuration;

            if (ease == Ease.Unset)
                ease = VisualsFadeEase;

            // Starts from an empty delegate so the += steps have something to combine onto;
            // combining a null callBack leaves the chain unchanged, and the fade-in event runs
            // before the caller's callback.
            var internalCallback = new TweenCallback(()=> { });

            internalCallback += InvokeFadeInEvent;
            internalCallback += callBack;

            if (forceStartValue)
                VisualsFadeCanvasGroup.alpha = 0;

            _fadeSequence.Append(VisualsFadeCanvasGroup.DOFade(1, duration).SetEase(ease).SetDelay(delay));
            _fadeSequence.OnComplete(internalCallback);
        }

        private void FadeOut(TweenCallback callBack = null, bool forceStartValue = false, float duration = -1,
            float delay = 0, Ease ease = Ease.Unset)
        {
            Clear();

            if (duration < 0)
                duration = VisualsFadeDuration;

            if (ease == Ease.Unset)
                ease = VisualsFadeEase;

            var internalCallback = new TweenCallback(()=>{});
            // Disable runs first, so VisualsRoot is already inactive when the fade-out event and
            // the caller's callback run.
            internalCallback += Disable;
            internalCallback += InvokeFadeOutEvent;
            internalCallback += callBack;

            if (forceStartValue)
                VisualsFadeCanvasGroup.alpha = 1;

            _fadeSequence.Append(VisualsFadeCanvasGroup.DOFade(0, duration).SetEase(ease).SetDelay(delay));
            _fadeSequence.OnComplete(internalCallback);
        }

        private void Disable()
        {
            VisualsRoot.SetActive(false);
        }

        private void Restore()
        {
            VisualsRoot.SetActive(true);
        }

        internal override void InstantFadeAction(bool fadeOut)
        {
            VisualsRoot.SetActive(!fadeOut);
            // Snapping alpha to 0 or 1 keeps a later animated fade without forceStartValue
            // starting from a value that matches the active state.
            VisualsFadeCanvasGroup.alpha = fadeOut ? 0 : 1;
        }
    }
}
