/*
 * Fills one bundle row for a card, in the same way as the cache row. Setup stores the card, sets
 * the count, and shows the card type background until the artwork callback replaces it. The row
 * description lists the name with rarity, the attachment group, and one line per localized effect.
 * The hover tooltip shows the name, a breakdown, the details text and the restrictions, built with
 * TooltipHelper.
 */
using System.Text;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Prosper.Attributes.Cards;
using Prosper.Client.Localization;
using Prosper.Localization;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.ViewBundle.BundleItems {
    public class CardBundleItem : ABundleItem<Card> {
        private Card _card;

        public void Setup(Card card, int count) {
            _card = card;

            // A count of 0 or 1 leaves the count label empty; a count of 2 or more shows "Nx".
            NumberOfItem.text = string.Format("{0}", (count <= 1) ? string.Empty : (count + "x"));

            ItemImage.sprite = UIImageHandler.Instance.GetCardTypeBackground(_card.Type);
            UIImageHandler.Instance.GetCardArtwork(_card.ImageID, (sprite) => {
                ItemImage.sprite = sprite;
            });

            ItemDescription.text = GetDescription();
        }

        public override string GetDescription() {
            StringBuilder stringBuilder = new StringBuilder();

            CardInfo cardInfo = Localize.Card(_card);

            // Rarity and AttachmentGroup go into the text through their string conversion, next to
            // the localized name.
            stringBuilder.AppendLine(cardInfo.Name + " (" + _card.Rarity + ")");
            stringBuilder.AppendLine(" - " + _card.AttachmentGroup + " card");
            stringBuilder.AppendLine();

            // Each localized effect produces one line, in the order cardInfo.Effects returns them.
            foreach (var info in cardInfo.Effects) {
                stringBuilder.AppendLine(info.GetEffectString());
            }

            return stringBuilder.ToString();
        }

        public override void HideTooltip() {
            UI_Manager.Instance.HideHoverTooltip();
        }

        public override void ShowTooltip() {
            StringBuilder stringBuilder = new StringBuilder();
            // The card is localized again here instead of reusing the row description, because the
            // tooltip uses the details text and different sections.
            CardInfo cardInfo = Localize.Card(_card);

            stringBuilder.AppendLine(cardInfo.Name);
            TooltipHelper.BreakdownToString(_card, stringBuilder);
            // The blank lines separate the breakdown, the details and the restrictions sections.
            stringBuilder.AppendLine();
            stringBuilder.AppendLine(cardInfo.DetailsText);
            stringBuilder.AppendLine();
            TooltipHelper.RestrictionsToString(_card, stringBuilder);

            UI_Manager.Instance.ShowHoverTooltip(stringBuilder.ToString());
        }
    }
}
