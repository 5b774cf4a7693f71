/*
 * Fades one CanvasGroup's alpha with a DOTween sequence, activating VisualsRoot before a fade-in
 * and deactivating it after a fade-out unless DontDisableRoot is set. On fade-out it can also
 * switch off the group's interactable and blocksRaycasts flags, and it restores them when a
 * fade-in completes. Fade captures the original flags once through Init, kills any running
 * sequence, fires the pre-fade event and tweens alpha. A chained completion callback then changes
 * the root or flags and fires the fade event. InstantFadeAction sets the end state directly.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Components.Interface {
	public class UI_FaderCanvasToggles: UI_FaderBase {
		
        [Header("Visuals Fade")]
        public Ease     VisualsFadeEase     = Ease.Linear;
        public float    VisualsFadeDuration = 0.3f;
		/// <summary>
		/// When true, VisualsRoot is never switched on or off here (not in Fade nor in
		/// InstantFadeAction), so only alpha changes.
		/// </summary>
		public bool     DontDisableRoot     = false;
		
        public bool DisableInteractable;
        public bool DisableBlocksRaycasts;
		
        public CanvasGroup VisualsFadeCanvasGroup;
        
        
        /// <summary>
        /// Guards Init so the flags are captured on the first Fade only; flag changes made
        /// elsewhere later are not picked up.
        /// </summary>
        private bool _initialized;
        private bool _interactable;
        private bool _blocksRaycasts;

        public override void OnValidate () {
            if(!VisualsFadeCanvasGroup) {
                Debug.LogError("VisualsFadeCanvasGroup is not assigned", gameObject);
            }
        }

        public override void Clear () {
            _fadeSequence.Kill(false);
        }
        
        
        /// <summary>
        /// A negative duration or Ease.Unset falls back to the inspector values; forceStartValue
        /// snaps alpha to the opposite end first, so the fade starts from 0 on fade-in or 1 on
        /// fade-out rather than the current alpha.
        /// </summary>
        internal override void Fade (bool fadeOut, TweenCallback callBack = null, bool forceStartValue = false, float duration = -1f, float delay = 0f, Ease ease = Ease.Unset) {
	        // Must run before DisableToggles, otherwise the captured values would be the false
	        // ones that DisableToggles writes.
	        Init();
	        
	        // Kill(false) does not complete the old sequence, so its callback never runs; an
	        // interrupted fade-out leaves the root active and the flags off until the next
	        // fade-in.
	        Clear();

			if(fadeOut) {
				InvokePreFadeOutEvent();
			}
			else {
				InvokePreFadeInEvent();
			}
			
			// The root is activated before tweening so the fade-in is visible from its first
			// frame.
			if(!fadeOut && !DontDisableRoot)
				Restore();
				
			if(fadeOut)
				DisableToggles();
				
			_fadeSequence = DOTween.Sequence();
			
			// Starting from an empty delegate lets += chain safely; execution follows the order of
			// addition: caller callback, root or flag change, then the fade event.
			TweenCallback actionAfterComplete = () => {};
			
			if(callBack != null) {
				actionAfterComplete += callBack;
			}
            
            if(fadeOut && !DontDisableRoot)
                actionAfterComplete += Disable;

            if (!fadeOut)
                actionAfterComplete += RestoreToggles;
																
			if(fadeOut)
				actionAfterComplete += InvokeFadeOutEvent;
			else
				actionAfterComplete += InvokeFadeInEvent;

			if(duration < 0f) {
				duration = VisualsFadeDuration;
			}
			
			if(ease == Ease.Unset) {
				ease = VisualsFadeEase;
			}

			

			// Despite the names, adjustedAlpha is the start value and originalAlpha the target: 0
			// to 1 on fade-in, 1 to 0 on fade-out.
			var adjustedAlpha = !fadeOut ? 0f : 1f;
			var originalAlpha = !fadeOut ? 1f : 0f;
			
			
			// Visuals fade
			if(forceStartValue)
				VisualsFadeCanvasGroup.alpha = adjustedAlpha;
			
			// The delay sits inside the sequence, so OnComplete fires after delay plus duration,
			// e.g. 0.2 + 0.3 = 0.5 seconds with the defaults.
			_fadeSequence.Insert( 0, VisualsFadeCanvasGroup.DOFade(originalAlpha,duration).SetEase(ease).SetDelay(delay) )
						 .OnComplete(actionAfterComplete);
			
        }
        
        
        private void Disable () {
            VisualsRoot.SetActive(false);
        }

        private void Restore () {
            VisualsRoot.SetActive(true);
        }
        
        
        
        private void Init () {
            if (_initialized) return;
            
            _interactable = VisualsFadeCanvasGroup.interactable;
            _blocksRaycasts = VisualsFadeCanvasGroup.blocksRaycasts;
            
            _initialized = true;

        }
        
        
        
        /// <summary>
        /// Only flags whose option is set are cleared, but RestoreToggles writes both captured
        /// values back.
        /// </summary>
        private void DisableToggles () {
            if(DisableInteractable)
                VisualsFadeCanvasGroup.interactable = false;
			
            if(DisableBlocksRaycasts)
                VisualsFadeCanvasGroup.blocksRaycasts = false;
        }

        private void RestoreToggles () {
            VisualsFadeCanvasGroup.interactable = _interactable;
            VisualsFadeCanvasGroup.blocksRaycasts = _blocksRaycasts;
        }
        
        

		
		/// <summary>
		/// Kills no running sequence, leaves the flags alone and fires no events.
		/// </summary>
		internal override void InstantFadeAction (bool fadeOut) {
			if(!DontDisableRoot)
				VisualsRoot.SetActive(!fadeOut);
			
			VisualsFadeCanvasGroup.alpha = fadeOut ? 0f : 1f;
		}	

	}
}
