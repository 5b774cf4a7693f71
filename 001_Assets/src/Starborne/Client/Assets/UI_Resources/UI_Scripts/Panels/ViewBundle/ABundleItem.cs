/*
 * Base class for a row in a bundle view. Subclasses provide the description text and tooltip
 * show/hide, and Show adds a staggered entrance when FadeOnEnter is set. The base class itself
 * never uses the type parameter T.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.ViewBundle {
    public abstract class ABundleItem<T> : ViewElementFade {
        public Image ItemImage;
        public TextMeshProUGUI NumberOfItem;
        public TextMeshProUGUI ItemDescription;

        public abstract string GetDescription();
        public abstract void ShowTooltip();
        public abstract void HideTooltip();

        public override void Show(int index = 0) {
            base.Show(index);

            if (FadeOnEnter) {
                // Each row waits 0.2 s per index, so the row at index 3 starts at 0.6 s, and its
                // description starts fading in 0.3 s after that.
                float delay = index * 0.2f;

                Fade(false, null, true, 0.6f, delay, Ease.Unset);
                Transform _iconTransform = transform.GetChild(0);
                // From() slides the first child in from x = 40 to its current position, so the
                // icon must be the first child in the prefab.
                _iconTransform.DOLocalMoveX(40, 0.5f).From().SetDelay(delay).SetEase(Ease.OutCirc);

                ItemDescription.alpha = 0;
                ItemDescription.DOFade(1, 0.8f).SetDelay(delay + 0.3f);
            }
        }
    }
}
