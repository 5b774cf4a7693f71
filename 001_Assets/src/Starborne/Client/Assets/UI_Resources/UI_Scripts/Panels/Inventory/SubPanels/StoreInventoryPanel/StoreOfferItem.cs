/*
 * Presents one store offer as a card. Setup fills the avatar, name, description, artwork and an
 * optional promotion block from an OfferResponseModel. Update refreshes the promotion countdown
 * every frame, Show plays a staggered entry animation, and OnClick passes the stored offer to the
 * payment confirmation panel. Setup must run before the first Update, because the countdown reads
 * the stored offer. Sprites start as generic placeholders and are replaced when the callbacks of
 * UIImageHandler deliver the real ones.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using DG.Tweening;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Commons;
using Starborne.Shared.WebCore.ResponseModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel
{
    public class StoreOfferItem : ViewElementFade
    {
        public Image OfferImage;
        public Image AvatarImage;

        public GameObject OfferNameOverlay;

        public TextMeshProUGUI OfferNameLabel;
        public TextMeshProUGUI OfferDescriptionLabel;

        public Button Button;

        public GameObject PromoContainer;
        public TextMeshProUGUI PromoText;
        public TextMeshProUGUI PromoTime;
        public Image PromoHighlight;

        private OfferResponseModel _offer;

        public void Setup(OfferResponseModel offer)
        {
            _offer = offer;

            // The avatar appears only when the offer has a name and at least one avatar image;
            // only the first image is used.
            var hasAvatar = _offer.Name != null && _offer.AvatarImages != null && _offer.AvatarImages.Length > 0;
            AvatarImage.gameObject.SetActive(hasAvatar);
            if(hasAvatar)
            {
                var avatarImage = _offer.AvatarImages[0];
                // The generic sprite stays in place until the callback below supplies the avatar's
                // own sprite.
                AvatarImage.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GenericAvatarSprite;
                SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetAvatarSprite(avatarImage.AssetId,
                    sprite => AvatarImage.sprite = sprite);

                var tooltip = AvatarImage.GetComponent<HoverTooltip>();
                tooltip.ToolTipText = "Purchasing the Welcome Offer gives this unique avatar as a bonus!";
            }

            var hasName = !string.IsNullOrEmpty(_offer.Name);
            OfferNameOverlay.SetActive(hasName);
            // An empty name hides the overlay and blanks the label; otherwise the name is centred
            // at size 16.
            OfferNameLabel.text = hasName ? string.Format("<align=center><size=16>{0}</size></align>", _offer.Name) : string.Empty;

            var text = OfferExtensionMethods.GetOfferText(offer);
            OfferDescriptionLabel.text = text;

            OfferImage.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GenericSprite;

            // The artwork comes from the commander pack currently used in the global inventory,
            // not from the offer.
            var commanderIconType = GlobalInventoryHandler.Instance.CommanderPackUsed.CommanderPack.IconType;
            SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetBundleArtwork(commanderIconType, 
                sprite => OfferImage.sprite = sprite);

           
			// One-per-player offers and offers with an end date get a promotion block. Its
			// highlight fades to alpha 0.1 over 0.8 s and back, looping without end.
			var hasPromo = _offer.IsLimitedToOnePerPlayer || _offer.DateAvailableUntil != null;
			PromoContainer.SetActive(hasPromo);
			if(hasPromo)
			{
				SetPromo();
				PromoHighlight.DOFade (0.1f, 0.8f).SetLoops (-1, LoopType.Yoyo);
			}
        }

        public override void Update()
        {
            base.Update();

            // This runs every frame so the countdown stays current; offers without an end date
            // just get an empty time label.
            UpdatePromo();
        }

        private void SetPromo()
        {
            var promoBuilder = new System.Text.StringBuilder();

            if(_offer.IsLimitedToOnePerPlayer)
            {
                // Only one-per-player offers get a headline; time-limited offers show only the
                // countdown.
                promoBuilder.AppendLine("Special Offer");
            }

            PromoText.text = promoBuilder.ToString();

            UpdatePromo();
        }

        private void UpdatePromo()
        {
            var timeBuilder = new System.Text.StringBuilder();

            if (_offer.DateAvailableUntil != null)
            {
                // E.g. 1 day, 3 h, 4 min and 5.006 s left renders as "1days 03hours 04:05:006",
                // with the clock part in a fixed-width span.
                var remaining = _offer.DateAvailableUntil.Value - StarTime.Now;
                timeBuilder.AppendLine(string.Format("<align=right>{0}days {1:00}hours <mspace=2.2em>{2:00}:{3:00}:{4:000}</mspace></align>",
                    (int)remaining.TotalDays,
                    remaining.Hours,
                    remaining.Minutes,
                    remaining.Seconds,
                    remaining.Milliseconds));
            }


            PromoTime.text = timeBuilder.ToString();
        }

        public override void Show(int index = 0)
        {
            if (FadeOnEnter)
            {
                // Each card starts 0.2 s after the one with the previous index; e.g. index 3 waits
                // 0.6 s.
                var delay = index * 0.2f;

                Fade(false, null, true, 0.6f, delay);

                var currentTransform = transform.GetChild(0);
                // From() makes the first child start at local Y 40 and move to its current
                // position, overshooting slightly as it settles.
                currentTransform.DOLocalMoveY(40, 0.5f).From().SetDelay(delay).SetEase(Ease.OutBack);

                // The description starts invisible and fades in 0.3 s after the card's own delay,
                // so it appears after the card.
                OfferDescriptionLabel.alpha = 0;
                OfferDescriptionLabel.DOFade(1, 0.8f).SetDelay(delay + 0.3f);
            }
        }

        public void OnClick()
        {
			SingletonMonoBehaviour<UI_PanelManager>.Instance.TogglePaymentConfirmationPanel(_offer);
        }
    }
}
