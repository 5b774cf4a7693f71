using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

// ReSharper disable once CheckNamespace
namespace Assets.Code.Components.Interface
{
    public class UI_FaderBase : MonoBehaviour
    {
        public GameObject VisualsRoot;

        [SerializeField]
        public UnityEvent OnPreFadeInEvent;
        [SerializeField]
        public UnityEvent OnPreFadeOutEvent;
        [SerializeField]
        public UnityEvent OnFadeInEvent;
        [SerializeField]
        public UnityEvent OnFadeOutEvent;
        
        internal Sequence _fadeSequence;

        public virtual void OnValidate()
        {
            // This is here as a replacement for validation code.
        }

        private void OnDestroy()
        {
            Clear();
        }

        public virtual void Clear()
        {
            // Kills the sequence and every tween targeting this component, so no callback runs
            // after destroy.
            _fadeSequence.Kill();

            DOTween.Kill(this);
        }

        /// <summary>
        /// The base class has no animation: a zero delay switches at once, and any other delay
        /// switches after it. Duration, ease and forceStartValue are ignored.
        /// </summary>
        internal virtual void Fade(bool fadeOut, TweenCallback callBack = null, bool forceStartValue = false,
            float duration = -1, float delay = 0, Ease ease = Ease.Unset)
        {
            if (Mathf.Approximately(delay, 0))
                InstantFade(fadeOut, callBack);
            else
                InstantFade(fadeOut, delay, callBack);
        }

        internal virtual void InstantFade(bool fadeOut, TweenCallback callBack = null)
        {
            if (fadeOut)
                InvokePreFadeOutEvent();
            else
                InvokePreFadeInEvent();

            // Stops the running fade (through the fader's Clear) and pending delayed switches that
            // target this component so an older call cannot override this one.
            Clear();
            DOTween.Kill(this); // for instant fade jobs

            InstantFadeDelayed(fadeOut, callBack);
        }

        internal virtual void InstantFade(bool fadeOut, float delay, TweenCallback callBack = null)
        {
            if (fadeOut)
                InvokePreFadeOutEvent();
            else
                InvokePreFadeInEvent();

            DOTween.Kill(this); // for instant fade jobs

            // The final true argument makes the delay ignore Time.timeScale, so the switch still
            // happens while the game is paused.
            DOVirtual.DelayedCall(delay, () => { InstantFadeDelayed(fadeOut, callBack); }, true).SetTarget(this);
        }

        /// <summary>
        /// Order: visuals change, then the caller callback runs, then the fade-in or fade-out event
        /// fires.
        /// </summary>
        private void InstantFadeDelayed(bool fadeOut, TweenCallback callBack)
        {
            InstantFadeAction(fadeOut);

            callBack?.Invoke();

            if (fadeOut)
                InvokeFadeOutEvent();
            else
                InvokeFadeInEvent();
        }

        internal virtual void InstantFadeAction(bool fadeOut)
        {
            VisualsRoot.SetActive(!fadeOut);
        }

        /// <summary>
        /// Manual invokation now, so that playing an animation (not necessarily fade) can invoke this event
        /// </summary>
        public void InvokePreFadeInEvent()
        {
            OnPreFadeInEvent.Invoke();
        }

        public void InvokePreFadeOutEvent()
        {
            OnPreFadeOutEvent.Invoke();
        }

        public void InvokeFadeInEvent()
        {
            OnFadeInEvent.Invoke();
        }

        public void InvokeFadeOutEvent()
        {
            OnFadeOutEvent.Invoke();
        }
    }
}
