using System;
using Assets.Code.Components.Interface;
using Prosper.Attributes.Cards;
using DravaRix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Prosper.Entities.Empires;

namespace Assets.UI_Resources.UI_Scripts.Panels.ToolTip {
    public class HoverTooltipWidget : ViewElementFade {
        /// <summary>
        /// Auto matches no case in SetAlignment, so passing it there only resets the anchor's local
        /// position.
        /// </summary>
        public enum Anchoring { Auto, TopLeft, TopRight, BottomLeft, BottomRight }

        [Header("Hover Tooltip Widget")]
        public TextMeshProUGUI Label;

        [Header("Hover Tooltip Widget: Mini Card")]
        public GameObject MiniCardContainer;
        public Image Artwork;
        public Image Progress;
        public TextMeshProUGUI ProgressLabel;
        public UI_ColorSetterSingle BorderColor;

        [Header("Hover Tooltip Widget: Avatar")]
        public GameObject AvatarContainer;
        public Image AvatarImage;

        [Header("Alignment")]
        public HorizontalLayoutGroup LayoutGroup;
        /// <summary>
        /// Its rect size is measured in AutoAlignment, and its pivot decides which corner sits on
        /// the parent's origin.
        /// </summary>
        public RectTransform AnchorTransform;

        [Header("Layout")]
        public HorizontalLayoutGroup[] TextLayoutGroups; //min width need to be set on every layoutgroup
        public LayoutElement TextLayoutElement;

        //--setup
        public void SetupCard(AttachedCard card = null) {
            // The card defaults to null, so calling SetupCard() with no argument just hides the
            // mini card.
            MiniCardContainer.SetActive(card != null);

            if (card != null) {
                // The label is cleared first so that a card without a duration doesn't keep the
                // previous card's remaining time.
                ProgressLabel.text = string.Empty;
                // The card type background shows until the artwork callback replaces it.
                Artwork.sprite = UIImageHandler.Instance.GetCardTypeBackground(card.Card.Type);
                UIImageHandler.Instance.GetCardArtwork(card.Card.ImageID, (sprite) => {
                    Artwork.sprite = sprite;
                });

                // Only Duration cards get the fill bar, the countdown and the positive border; all
                // others get a neutral border.
                bool showProgress = card.Card.Duration == CardDuration.Duration;
                Progress.enabled = showProgress;
                BorderColor.ColorSetting = showProgress ? UI_ColorSetterSingle.ColorSettings.Positive : UI_ColorSetterSingle.ColorSettings.Neutral;
                if (showProgress) {
                    // fillAmount takes a 0..1 fraction, so Progress is cast to float here.
                    Progress.fillAmount = (float)card.Progress;
                    TimeSpan remaining = card.Remaining;
                    ProgressLabel.text = remaining.ToSimpleString();
                }
            }
        }

        public void SetupAvatar(Empire empire) {
            AvatarContainer.SetActive(empire != null);

            if (empire != null) {
                // The generic avatar stays visible until the player's avatar sprite arrives
                // through the callback.
                AvatarImage.sprite = UIImageHandler.Instance.GenericAvatarSprite;
                UIImageHandler.Instance.GetAvatarSprite(empire.Player.AvatarImageId, (sprite) => {
                    AvatarImage.sprite = sprite;
                });
            }
        }

        //--anchoring
        public void AutoAlignment(Vector3 mousePosition) {
            Vector3 size = AnchorTransform.rect.size;
            // The flags are true when the tooltip would overflow, not when it fits. For example,
            // with a screen width of 1920, a mouse x of 1800 and a width of 200, the total is 2000
            // > 1920, so fitsRight is true. Screen y starts at the bottom, so a mouse y of 100
            // with a height of 150 gives -50 < 0, and fitsDown is true.
            bool fitsRight = (mousePosition.x + size.x) > Screen.width;
            bool fitsDown = (mousePosition.y - size.y) < 0;

            // Overflowing right moves the pivot to a right corner so the tooltip extends leftward;
            // overflowing below moves it to a bottom corner so it extends upward.
            if (fitsRight && !fitsDown) SetAlignment(Anchoring.TopRight);
            else if (!fitsRight && fitsDown) SetAlignment(Anchoring.BottomLeft);
            else if (fitsRight && fitsDown) SetAlignment(Anchoring.BottomRight);
            else SetAlignment(Anchoring.TopLeft);
        }

        public void SetAlignment(Anchoring alignment) {
            switch (alignment) {
                case Anchoring.TopLeft:
                    LayoutGroup.childAlignment = TextAnchor.UpperLeft;
                    // A pivot of (0,1) is the top-left corner, so the tooltip extends right and
                    // down from the anchor.
                    AnchorTransform.pivot = Vector2.up;
                    break;
                case Anchoring.TopRight:
                    LayoutGroup.childAlignment = TextAnchor.UpperRight;
                    AnchorTransform.pivot = Vector2.one;
                    break;
                case Anchoring.BottomLeft:
                    LayoutGroup.childAlignment = TextAnchor.LowerLeft;
                    AnchorTransform.pivot = Vector2.zero;
                    break;
                case Anchoring.BottomRight:
                    LayoutGroup.childAlignment = TextAnchor.LowerRight;
                    AnchorTransform.pivot = Vector2.right;
                    break;
            }

            // After the pivot changes, zeroing the local position puts the chosen corner exactly
            // on the parent's origin.
            AnchorTransform.localPosition = Vector3.zero;
        }

        //--layout
        public void SetMinWidth(float size = 0f) {
            foreach (HorizontalLayoutGroup group in TextLayoutGroups) {
                // Any positive size makes the children expand to fill the width; the default 0
                // turns this off and clears the minimum width.
                group.childForceExpandWidth = size > 0;
            }
            TextLayoutElement.minWidth = size;
        }

    }
}
