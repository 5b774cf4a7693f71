/*
 * The view for freight management, with two sets of inspector fields grouped into a Freight tab
 * and an Exchange tab. The Freight set picks source and destination stations and sets metal, gas
 * and crystal amounts through labels, input fields and sliders before sending. The Exchange set
 * picks a station, a resource to sell and one to buy, and sets an amount on a slider. The view
 * only exposes these widgets and sets the header title.
 */
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class FreightManagementPanel : ViewElementFade
    {
        /// <summary>
        /// Subpanel objects and the toggles that switch between them.
        /// </summary>
        [Header("Navigation")]
        public GameObject[] Subpanels;
        public Toggle[] SubpanelToggles;

        /// <summary>
        /// TabGroup only arranges the fields in the Odin inspector and does not change runtime
        /// behaviour.
        /// </summary>
        [TabGroup("Panels", "Freight")] [Header("From")] 
        public TMP_Dropdown DropdownFrom;
        [TabGroup("Panels", "Freight")] public TextMeshProUGUI TransferFromLabel;
        [TabGroup("Panels", "Freight")] public TextMeshProUGUI FromStationInformation;
        [TabGroup("Panels", "Freight")] [Header("To")] 
        public TMP_Dropdown DropdownTo;
        [TabGroup("Panels", "Freight")] public TextMeshProUGUI TransferToLabel;
        [TabGroup("Panels", "Freight")] public TextMeshProUGUI ToStationInformation;

        [TabGroup("Panels", "Freight")] [Header("Freighters")]
        public TextMeshProUGUI FreighterInformation;

        /// <summary>
        /// Each resource has its own label array, input field and slider.
        /// </summary>
        [TabGroup("Panels", "Freight")] [Header("Resource Transfer")]
        public TextMeshProUGUI[] MetalTransferLabels;
        [TabGroup("Panels", "Freight")] public TextMeshProUGUI[] GasTransferLabels;
        [TabGroup("Panels", "Freight")] public TextMeshProUGUI[] CrystalTransferLabels;
        [TabGroup("Panels", "Freight")] public TMP_InputField MetalInput;
        [TabGroup("Panels", "Freight")] public TMP_InputField GasInput;
        [TabGroup("Panels", "Freight")] public TMP_InputField CrystalInput;
        [TabGroup("Panels", "Freight")] public Slider MetalSlider;
        [TabGroup("Panels", "Freight")] public Slider GasSlider;
        [TabGroup("Panels", "Freight")] public Slider CrystalSlider;

        [TabGroup("Panels", "Freight")] [Header("Other")]
        public Button SendButton;

        
        #region Exchange
        /// <summary>
        /// Exchange widgets, including a trader card image and a button to remove the trader.
        /// </summary>
        [TabGroup("Panels", "Exchange")] public TMP_Dropdown ExchangeFromDropdown;

        [TabGroup("Panels", "Exchange")] public TMP_Dropdown SellDropdown;
        [TabGroup("Panels", "Exchange")] public TMP_Dropdown BuyDropdown;
        [TabGroup("Panels", "Exchange")] public Image TraderCardImage;
        [TabGroup("Panels", "Exchange")] public TextMeshProUGUI ExchangeFromLabel;
        [TabGroup("Panels", "Exchange")] public TextMeshProUGUI ExchangeRatioLabel;
        [TabGroup("Panels", "Exchange")] public TextMeshProUGUI ExchangeSliderMainLabel;
        [TabGroup("Panels", "Exchange")] public TextMeshProUGUI[] ExchangeSliderLabels;
        [TabGroup("Panels", "Exchange")] public Slider AmountSlider;
        [TabGroup("Panels", "Exchange")] public Button ExchangeButton;
        [TabGroup("Panels", "Exchange")] public Button RemoveTraderButton;

        #endregion

        /// <summary>
        /// Base initialisation runs first, before the header is given its title.
        /// </summary>
        public override void Init(AViewElement parent=null)
        {
            base.Init(parent);
            PanelHeader.SetupHeader("Freight Management");
        }
    }
}
