/*
 * A single-instance warning indicator for achievements. Toggle(true) starts an endless pulse on
 * Graphics and pops Icon in from zero scale, while Toggle(false) hides both. Start hides both when
 * the object starts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.AchievementReward
{
    public class AchievementWarning : SingletonMonoBehaviour<AchievementWarning>
    {
        #region Public Fields

        public Image Graphics;
        public Image Icon;
        public float PulseDuration = 0.8f;

        #endregion Public Fields

        #region Public Methods

        public void Toggle(bool state)
        {
            // Old tweens are killed first so that repeated calls do not stack extra infinite
            // fades, and so hiding also stops the pulse.
            Graphics.DOKill();
            Icon.DOKill();

            if (state)
            {
                Graphics.enabled = true;
                Graphics.Alpha(1);
                // Loops of -1 with Yoyo repeat forever, fading from alpha 1 to 0 and back, with
                // each half taking PulseDuration (0.8 s by default).
                Graphics.DOFade(0, PulseDuration).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

                Icon.enabled = true;
                Icon.transform.localScale = Vector3.zero;
                // OutBack easing overshoots slightly before settling at full size after 0.2 s.
                Icon.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
            }
            else
            {
                Graphics.enabled = false;
                Icon.enabled = false;
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected void Start()
        {
            Graphics.enabled = false;
            Icon.enabled = false;
        }

        #endregion Protected Methods
    }
}
