/*
 * Fills the confirmation view for one offer and sends the purchase request only when the terms
 * toggle is on. Setup must run first, because OnClick reads the stored offer.
 */
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel;
using Starborne.Shared.WebCore.ResponseModels;
using System.Text;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory {
    public class PayementConfirmationPanelPresenter : Presenter<PayementConfirmationPanel> {

        private OfferResponseModel _offer;

        public void Setup(OfferResponseModel offer) {
            _offer = offer;

            var descriptionBuilder = new StringBuilder();
            // TextMeshPro rich-text tags center the offer name at size 16, above a blank line and
            // the decoded offer text.
            descriptionBuilder.AppendLine($"<align=center><size=16>{offer.Name}</size></align>");
            descriptionBuilder.AppendLine();

            string offerText = UI_Manager.DecodeTooltip(offer.GetOfferText());
            descriptionBuilder.AppendLine(offerText);
            View.DescriptionLabel.text = descriptionBuilder.ToString();
            
            View.TermsAndConditionsLabel.text = Extensions.Loc("menu_inventory_termsAndConditions_text");
            View.Toggle.isOn = false;
        }

        public void OnToggle() {
            // The button's interactable state changes only here, following the toggle.
            View.Button.interactable = View.Toggle.isOn;
        }

        public void OnClick() {
            // Checked again so a click cannot go through while the toggle is off.
            if (!View.Toggle.isOn) {
                return;
            }

            GlobalInventoryHandler.Instance.RequestOfferTransaction(_offer.OfferId);
        }

    }
}
