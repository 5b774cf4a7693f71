/*
 * Animates a coloured warning marker. Switching it on pops the icon in and raises an optional
 * label, which fades in and then sinks back out. It also starts a pulse image that fades out while
 * growing, over and over. Switching it off shrinks the icon, ends the pulse loop and hides the
 * pulse. The pulse sequence is kept between calls so that a later toggle can stop the earlier
 * loop.
 */
using Assets.UI_Resources.UI_Scripts;
using DG.Tweening;
using DravaRix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Components.Interface
{
    public class PlannerNodeMarkingObject : ViewElement
    {
        [Separator("Settings")]

        public Color Color;
        /// <summary>
        /// The scale the pulse reaches at the end of one cycle; with the default it stretches to
        /// 110% width and 140% height while it fades.
        /// </summary>
        public Vector3 PulseEndValue = new Vector3(1.1f, 1.4f, 1f);

        public float WarningAnimDuration = 0.3f;
        public float PulseAnimDuration = 0.8f;
        public float LabelAnimDuration = 0.4f;
        public float LabelAnimOffset = -15f;

        public Image WarningIcon;
        public Image Pulse;
        public TextMeshProUGUI Label;

        private Sequence _labelSequence;
        private Sequence _pulseSequence;

        public override void OnToggle(bool state)
        {
            if (state)
            {
                //Init
                WarningIcon.color = Color;
                if (Label) Label.color = Color;
                Pulse.color = Color;

                //Warning Icon
                WarningIcon.transform.localScale = Vector3.zero;
                WarningIcon.transform.DOScale(Vector3.one, WarningAnimDuration).SetEase(Ease.OutBounce);

                //Pulse
                if (_pulseSequence != null && _pulseSequence.IsPlaying())
                {
                    // Stops a loop left running by an earlier toggle, so two pulse loops do not
                    // drive the same image at once.
                    _pulseSequence.Kill();
                }

                //Warning Label
                _labelSequence = DOTween.Sequence();
                if (Label)
                {
                    // With the default offset of -15, the label starts 15 units below its resting
                    // spot and reaches 0 and full opacity after LabelAnimDuration. From then it
                    // moves back down and fades out, ending at twice LabelAnimDuration (0.8 s with
                    // the defaults).
                    Label.transform.localPosition = Vector3.up * LabelAnimOffset;
                    _labelSequence.Insert(0f, Label.transform.DOLocalMoveY(0f, LabelAnimDuration));
                    _labelSequence.Insert(0f, Label.DOFade(1f, LabelAnimDuration));
                    _labelSequence.Insert(LabelAnimDuration, Label.transform.DOLocalMoveY(LabelAnimOffset, LabelAnimDuration));
                    _labelSequence.Insert(LabelAnimDuration, Label.DOFade(0f, LabelAnimDuration));
                }

                //Pulse Animation
                Reset();
                _pulseSequence = DOTween.Sequence();
                _pulseSequence.Insert(0f, Pulse.DOFade(0f, PulseAnimDuration));
                _pulseSequence.Insert(0f, Pulse.rectTransform.DOScale(PulseEndValue, PulseAnimDuration));
                // -1 loops without end; each completed cycle restores alpha 1 and unit scale, so
                // the next cycle starts from a fresh pulse.
                _pulseSequence.SetLoops(-1);
                _pulseSequence.OnStepComplete((() =>
                {
                    Reset();
                }));
            }
            else
            {
                WarningIcon.transform.DOScale(Vector3.zero, WarningAnimDuration).SetEase(Ease.OutBounce);
                // Passing true completes the sequence before killing it.
                _pulseSequence.Kill(true);

                Reset();
                Extras.Alpha(Pulse, 0f);
            }
        }

        private void Reset()
        {
            Extras.Alpha(Pulse, 1f);
            Pulse.rectTransform.localScale = Vector3.one;
        }
    }
}
