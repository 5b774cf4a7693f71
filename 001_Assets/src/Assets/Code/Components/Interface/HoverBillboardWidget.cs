/*
 * Shows a tutorial billboard. Setup places the widget at a screen fraction taken from the step
 * config and draws a curved line from its left or right handle to the trigger's rect center. It
 * then moves the indicator onto that center and fills the name and description labels. Show
 * colours the widget, fades it in when FadeOnEnter is set, and restarts an endless pulse on the
 * indicator sprite.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Tutorial;
using Prosper.Entities.Empires;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using DG.Tweening;
using Prosper.Attributes.Cards;
using DravaRix.UnityExtensions;

namespace Assets.Code.Components.Interface
{
    public class HoverBillboardWidget : ViewElementFade
    {
        [Header("Hover Billboard Widget")]
        public TextMeshProUGUI AvatarNameLabel;
        public TextMeshProUGUI ContentLabel;
        public GameObject HandleLeftContainer;
        public GameObject HandleRightContainer;
        public UILineRenderer LeftLineRenderer;
        public UILineRenderer RightLineRenderer;
        public Color LineColor;
        public GameObject Indicator;
        public Image IndicatorSprite;
        /// <summary>
        /// The looping pulse tween; it is killed before each rebuild so that repeated Show calls
        /// don't stack sequences.
        /// </summary>
        Sequence _pulse;
        public float LargeCirclePulseScale;
        public float LargeCirclePulseDuration;
        public float LargeCirclePulseDelay;
        public Ease LargeCirclePulseEase;

        public override void Show(int index = 0)
        {
            Color(this, false, 1f);

            if (FadeOnEnter)
            {
                Fade(false, null, true, -1, 0, Ease.Unset);
            }
            LargeCirclePulsing();
        }
        /// <summary>
        /// x moves linearly while y eases through SmoothStep. At t=0.1, x is 10% along but y only
        /// about 0.86%.
        /// </summary>
        static Vector2 Smooth(Vector2 start, Vector2 end, float positionOnCurve)
        {
            return new Vector2(Mathf.Lerp(start.x, end.x, positionOnCurve),
                               Mathf.Lerp(start.y, end.y, SmoothStep(positionOnCurve)));
        }
        /// <summary>
        /// Quintic 6x^5-15x^4+10x^3 on x clamped to 0..1: it maps 0→0, 0.5→0.5 and 1→1, with zero
        /// slope at both ends.
        /// </summary>
        static float SmoothStep(float x)
        {
            x = Mathf.Clamp01(x);
            return x * x * x * (x * (6f * x - 15f) + 10f);
        }
        void LargeCirclePulsing()
        {
            _pulse.Kill();
            _pulse = DOTween.Sequence().SetLoops(-1);
            // Each cycle grows from scale zero while fading from alpha one, and the OnComplete
            // callbacks restore those values for the next loop.
            IndicatorSprite.transform.localScale = Vector3.zero;
            IndicatorSprite.Alpha(1);
            // The float Range gives a random first delay anywhere from 0 to LargeCirclePulseDelay
            // inclusive.
            var timeDelay = UnityEngine.Random.Range(0, LargeCirclePulseDelay);
            _pulse.SetDelay(timeDelay);
            // Join runs the fade alongside the scale-up over the same duration, and AppendInterval
            // then pauses before the loop repeats.
            _pulse.Append(IndicatorSprite.transform.DOScale(Vector3.one * LargeCirclePulseScale, LargeCirclePulseDuration).OnComplete(() => { IndicatorSprite.transform.localScale = Vector3.zero; }));
            _pulse.Join(IndicatorSprite.DOFade(0, LargeCirclePulseDuration).SetEase(LargeCirclePulseEase).OnComplete(() => { IndicatorSprite.Alpha(1); }));
            _pulse.AppendInterval(LargeCirclePulseDelay);
        }
        
        public void Setup(TutorialStepTrigger trigger, TutorialStepConfig nextStepConfig)
        {
            RectTransform = transform as RectTransform;
            // The fraction is scaled by screen size and then halved; for example, (0.2, 0.4) on
            // 1920x1080 gives (192, 216).
            RectTransform.anchoredPosition = new Vector2(Screen.width * nextStepConfig.Position.x, Screen.height * nextStepConfig.Position.y) * 0.5f;
            var rt = trigger.GetComponent<RectTransform>();
            SetConnectionLine(rt, true, 0.05f);
            SetIndicator(rt);
            AvatarNameLabel.text = nextStepConfig.AvatarName;
            ContentLabel.text = nextStepConfig.Description;
        }

        public void SetConnectionLine(RectTransform to, bool smooth = true, float precison = 0.05f)
        {
            var target = to.Center();
            // The sign of the screen-space x gap picks which handle is shown and used as the
            // line's origin.
            var diff = UI_Camera.ToScreen(target) - UI_Camera.ToScreen(transform.position);
            var left = diff.x < 0;
            HandleLeftContainer.SetActive(left);
            HandleRightContainer.SetActive(!left);
            var connectionPoint = left ? HandleLeftContainer.transform : HandleRightContainer.transform;
            var renderer = left ? LeftLineRenderer : RightLineRenderer;
            // Both vectors become (0,0) when passed to Smooth as Vector2, so the curve starts at
            // the renderer's local origin.
            var start = left ? Vector3.back : Vector3.forward;
            var delta = UI_Camera.ToScreen(target) - UI_Camera.ToScreen(connectionPoint.position);
            // Dividing by the canvas scale factor turns pixels into canvas units; for example, a
            // 300 px gap at scale 1.5 gives 200.
            var end = delta * 1 / UI_Manager.Instance.CanvasScaler.scaleFactor;

            renderer.color = LineColor;
            Vector2[] points;
            if (smooth)
            {
                // One point, plus one more per 1/precision pixels of distance rounded up; for
                // example, 300 px at 0.05 gives 16 points sampled at t = i/15.
                var segments = 1 + Mathf.CeilToInt(delta.magnitude * precison);
                points = new Vector2[segments];
                for (var i = 0; i < segments; i++)
                {
                    points[i] = Smooth(start, end, i / ((float)segments - 1));
                }

                renderer.Points = points;

                return;
            }
            // Writes into the renderer's existing points array, which must already hold at least
            // two entries.
            renderer.Points[0] = Vector2.zero;
            renderer.Points[1] = end;
        }

        public void SetIndicator(RectTransform rectTransform)
        {
            Indicator.transform.position = rectTransform.Center();
        }
    }
}
