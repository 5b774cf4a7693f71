/*
 * Fades a canvas group in or out with DOTween, starting hidden on enable. Each Reveal or Conceal
 * kills the running sequence first, so only the latest fade runs.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts
{
    public class RevealOutline : MonoBehaviour
    {
        public float Duration;
        public float Delay;
        public CanvasGroup CanvasGroup;
        public RectTransform Transform;

        private Sequence _sequence;

        public void OnEnable()
        {
            // An empty sequence exists from the start, so the first Reveal or Conceal always has
            // something to kill.
            _sequence = DOTween.Sequence();
            CanvasGroup.alpha = 0;
        }

        public void Reveal()
        {
            _sequence.Kill();
            _sequence = DOTween.Sequence();
            _sequence.Insert(0, CanvasGroup.DOFade(1, Duration));
        }

        public void Conceal()
        {
            _sequence.Kill();
            _sequence = DOTween.Sequence();
            // Only concealing waits for Delay; revealing starts at once.
            _sequence.Insert(0, CanvasGroup.DOFade(0, Duration).SetDelay(Delay));
        }
    }

}
