/*
 * A hex highlight that asks for a context menu child on enable. On Show it opens that menu and
 * plays a short punch on the hexagon sprite. The sprite snaps to full opacity and unit scale,
 * rises and drops while fading out, then collapses to zero scale. Refreshes first stop any running
 * hexagon tweens and hide the sprite, then fade the element in or out.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Widgets;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Components.Interface
{
    public class HexagonElement : ViewElementFade, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("Hex Widget")]
        public SpriteRenderer Hexagon;

        public float PunchScale;
        public float PunchDuration;
        public Ease PunchEase;
        public Ease PunchFadeEase;

        public ChildViewElement ChildSettings;
        public CellMenu RootContextMenu;

        public override void OnEnable()
        {
            base.OnEnable();

            // Runs on every enable and replaces the stored menu reference each time.
            RootContextMenu = (CellMenu) PopulateChildViewElement(ChildSettings);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }

        /// <summary>
        /// OnRefreshIn passes this callback to Fade, so the colour reset and fade-out are handed on
        /// together with the fade-in.
        /// </summary>
        public override void OnStateChanged(DisplayLayerType state, DisplayModeType mode)
        {
            OnRefreshIn(0, () =>
            {
                Color(this, true, 0);
                OnRefreshOut(0);
            });
        }

        public override void Show(int index = 0)
        {
            base.Show(index);

            RootContextMenu.OnToggle(true);
            RootContextMenu.Show();
            PunchHexagon();
        }

        public override void OnRefreshIn(int count, TweenCallback callBack = null)
        {
            KillTweens();
            Fade(true, callBack, false, -1, 0);
        }

        public override void OnRefreshOut(int count)
        {
            KillTweens();
            Fade(false, null, false);
        }

        /// <summary>
        /// Leaves the sprite transparent and at zero scale, after stopping both its colour tweens
        /// and its transform tweens.
        /// </summary>
        private void KillTweens()
        {
            Hexagon.DOKill();
            Hexagon.DOFade(0, 0);
            Hexagon.transform.DOKill();
            Hexagon.transform.localScale = Vector3.zero;
        }

        private void PunchHexagon()
        {
            // Resets position and scale first, because a punch killed midway leaves the sprite
            // offset or shrunk.
            Hexagon.transform.localPosition = Vector3.zero;
            Hexagon.transform.localScale = Vector3.one;

            Hexagon.DOFade(1, 0);
            // DOLocalMoveY targets an absolute local Y, so with PunchScale 0.1 and PunchDuration
            // 0.2 the sprite goes from y 0 to 0.1 in 0.2s, then to -0.1 in another 0.2s.
            Hexagon.transform.DOLocalMoveY(PunchScale, PunchDuration).SetEase(PunchEase)
                .OnComplete(() =>
                {
                    Hexagon.transform.DOLocalMoveY(-PunchScale, PunchDuration).SetEase(PunchEase);
                });

            // The fade runs in parallel: alpha 1 to 0.2 over the first PunchDuration, then 0.2 to
            // 0 over the second, after which scale drops to zero.
            Hexagon.DOFade(0.2f, PunchDuration).SetEase(PunchFadeEase)
                .OnComplete(() =>
                {
                    Hexagon.DOFade(0, PunchDuration).SetEase(PunchFadeEase)
                        .OnComplete(() =>
                        {
                            Hexagon.transform.localScale = Vector3.zero;
                        });
                });
        }
    }
}
