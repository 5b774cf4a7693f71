/*
 * View for the terms-and-conditions confirmation of an offer. Init sets the header title and
 * starts with the acceptance toggle off.
 */
using Assets.Code.Components.Interface;
using Starborne.Shared.WebCore.ResponseModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory {
    /// <summary>
    /// RequireComponent makes Unity add a PanelHeader, which Init uses.
    /// </summary>
    [RequireComponent(typeof(PanelHeader))]
    public class PayementConfirmationPanel : ViewElementFade {

        [Header("Payement Confirmation Panel")]
        public TextMeshProUGUI DescriptionLabel;
        public TextMeshProUGUI TermsAndConditionsLabel;
        public Button Button;
        public ToggleCustom Toggle;

        public override void Init(AViewElement parent = null) {
            base.Init(parent);
            PanelHeader.SetupHeader("Terms & Conditions");
            Toggle.isOn = false;
        }

    }
}
