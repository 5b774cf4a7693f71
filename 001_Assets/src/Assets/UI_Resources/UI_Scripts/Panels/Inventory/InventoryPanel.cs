/*
 * Holds the inventory window's references: the navigation items, one sub-panel per inventory
 * category, the filter control, and the filter prefabs for cards, commodities and caches. Init
 * sets the header text.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Filters;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory
{
    public class InventoryPanel : ViewElementFade
    {
        // Container
        [Header("Containers")]
        public RectTransform NavigationContainer;
        public RectTransform ContentContainer;
        public RectTransform FilterContainer;
        
        // Navigation elements
        [Header("Navigation")]
        public ToggleGroupCustom NavigationToggleGroup;
        public PanelNavigationItem CardsNavigationItem;
        public PanelNavigationItem CommodityNavigationItem;
        public PanelNavigationItem CacheNavigationItem;
        public PanelNavigationItem GlobalNavigationItem;
        public PanelNavigationItem StoreNavigationItem;

        // Sub panels
        [Header("Sub-Panels")]
        public GameObject CardsInventoryPanel;
        public GameObject CommodityInventoryPanel;
        public GameObject CacheInventoryPanel;
        public GameObject GlobalInventoryPanel;
        public GameObject StoreInventoryPanel;

        // Filters
        [Header("Filters")]
        public FilterControl FilterControl;
        public GameObject CardFiltersPrefab;
        public GameObject CommodityFiltersPrefab;
        public GameObject CacheFiltersPrefab;

        public override void Init(AViewElement parent = null)
        {
            base.Init(parent);

            PanelHeader.SetupHeader("Inventory");
        }

        public override void OnToggle(bool state)
        {
            base.OnToggle(state);
            // The state argument is not checked, so notifications of this type are removed both
            // when the window opens and when it closes.
            Prosper.ClientModel.NotificationRelay.RemoveNotificationsOfType<Prosper.ClientObjects.Notifications.CardCacheRecieved>();
        }
    }
}
