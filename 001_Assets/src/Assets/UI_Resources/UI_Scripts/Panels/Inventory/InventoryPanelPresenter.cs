/*
 * Runs the inventory window. It maps five string keys to sub-panel presenters and filter prefabs,
 * and switches between them when a navigation toggle turns on. Awake fills the maps once.
 * OnToggleClicked then calls ShowPanel, which activates one sub-panel, sets up or hides the shared
 * FilterControl, and hands that control to the sub-panel. While enabled, it keeps each navigation
 * item's count current: cards and commodities from the local player's inventory, unclaimed caches
 * from a GetCacheCount request, and packs from GlobalInventoryHandler. Every listener added in
 * OnEnable is removed in OnDisable in a matching pair.
 */
using Assets.UI_Resources.UI_Scripts.Filters;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CardsPanel;
using Prosper;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.GlobalInventoryPanel;
using Starborne.Client.Handlers;
using Starborne.Commons.Entities.Caches.Claimed;
using Starborne.Commons.Networking;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory {
    public class InventoryPanelPresenter : Presenter<InventoryPanel> {

        /// <summary>
        /// These keys are passed to each navigation item's Setup and index _panels and
        /// _panelFilters. ShowPanel indexes _panels with a toggle's NavigationKey, so a key not
        /// added in Awake throws there.
        /// </summary>
        public const string CARDS_PANEL_KEY = "cards";
        public const string COMMODITIES_PANEL_KEY = "commodities";
        public const string CACHES_PANEL_KEY = "caches";
        public const string GLOBAL_PANEL_KEY = "account";
        public const string STORE_PANEL_KEY = "store";

        /// <summary>
        /// Holds one sub-panel presenter per key; Awake adds all five keys.
        /// </summary>
        private readonly Dictionary<string, IInventorySubPanelPresenter> _panels =
            new Dictionary<string, IInventorySubPanelPresenter>();
        /// <summary>
        /// Holds a filter prefab per key. Only cards, commodities and caches have one, so ShowPanel
        /// hides the FilterControl for the account and store panels.
        /// </summary>
        private readonly Dictionary<string, GameObject> _panelFilters =
            new Dictionary<string, GameObject>();

        /// <summary>
        /// Set only while Awake runs; OnToggleClicked returns early while it is true.
        /// </summary>
        private bool _suppressToggles;
        /// <summary>
        /// The panel last shown by ShowPanel. It is null until a toggle first turns on, and both
        /// filter callbacks call into it.
        /// </summary>
        private IInventorySubPanelPresenter _currentSubPanel;

        private void Awake() {
            // Set first so any toggle callback raised while the navigation items are wired is
            // ignored, rather than reaching ShowPanel before _panels is filled.
            _suppressToggles = true;

            const string cardsHotkey = "Cards";
            View.CardsNavigationItem.Setup(cardsHotkey, CARDS_PANEL_KEY, string.Empty);

            var cardInventory = View.CardsInventoryPanel.GetComponent<CardInventoryPanelPresenter>();
            _panels.Add(CARDS_PANEL_KEY, cardInventory);
            _panelFilters.Add(CARDS_PANEL_KEY, View.CardFiltersPrefab);

            const string commodityHotkey = "Commodities";
            View.CommodityNavigationItem.Setup(
                commodityHotkey, COMMODITIES_PANEL_KEY, string.Empty);

            var commodityInventory =
                View.CommodityInventoryPanel.GetComponent<SubPanels.CommoditiesPanel.CommoditiesPanelPesenter>();
            _panels.Add(COMMODITIES_PANEL_KEY, commodityInventory);
            _panelFilters.Add(COMMODITIES_PANEL_KEY, View.CommodityFiltersPrefab);


            const string cachesHotkey = "Caches";
            View.CacheNavigationItem.Setup(cachesHotkey, CACHES_PANEL_KEY, string.Empty);

            var cachesInventory =
                View.CacheInventoryPanel.GetComponent<SubPanels.CachePanel.CacheInventoryPanelPresenter>();
            _panels.Add(CACHES_PANEL_KEY, cachesInventory);
            _panelFilters.Add(CACHES_PANEL_KEY, View.CacheFiltersPrefab);

            const string globalHotkey = "Account";
            View.GlobalNavigationItem.Setup(globalHotkey, GLOBAL_PANEL_KEY, string.Empty);

            // The account and store panels get no filter prefab entry.
            var globalInventoryPanel = View.GlobalInventoryPanel.GetComponent<GlobalInventoryPanelPresenter>();
            _panels.Add(GLOBAL_PANEL_KEY, globalInventoryPanel);

            const string storeHotkey = "Black Market";
            View.StoreNavigationItem.Setup(storeHotkey, STORE_PANEL_KEY, string.Empty);

            var storeInventoryPanel = View.StoreInventoryPanel.GetComponent<StoreInventoryPanelPresenter>();
            _panels.Add(STORE_PANEL_KEY, storeInventoryPanel);

            // Cleared last, once every map entry exists.
            _suppressToggles = false;
        }

        private void OnEnable() {
            PlayerHandler.PlayerInventoryChanged += PlayerHandler_PlayerInventoryChanged;
            GlobalInventoryHandler.PacksAvailableUpdated += OnPacksAvailableUpdated;

            // Cache counts are re-requested after a claim response or a received-cache event.
            // Black-market events only ask the handler to refresh its pack count.
            NetworkRelay.AddListener(OperationCode.ClaimCache, OnClaimCacheResponse);
            NetworkRelay.AddListener(EventCode.CacheReceivedEvent, OnCacheReceivedEvent);
            NetworkRelay.AddListener(OperationCode.GetCacheCount, OnCacheCountResponse);
            NetworkRelay.AddListener(EventCode.BlackMarketPurchasesAvailableEvent, OnPacksUpdatedEvent);

            // Fills the badges on every enable, because events raised while the panel was disabled
            // were not heard.
            OnCardsOrCommoditiesChanged();
            OnCachesChanged();

            // Asks for a fresh pack count, then shows the value the handler holds now. A later
            // change reaches the label only through OnPacksAvailableUpdated.
            GlobalInventoryHandler.Instance.UpdatePacksAvailable();
            OnPacksAvailableUpdated(GlobalInventoryHandler.Instance.PacksAvailable);
        }

        private void OnDisable() {
            // Each removal mirrors an addition in OnEnable; a missing one would leave a handler
            // running for a disabled panel.
            PlayerHandler.PlayerInventoryChanged -= PlayerHandler_PlayerInventoryChanged;
            GlobalInventoryHandler.PacksAvailableUpdated -= OnPacksAvailableUpdated;

            NetworkRelay.RemoveListener(OperationCode.ClaimCache, OnClaimCacheResponse);
            NetworkRelay.RemoveListener(EventCode.CacheReceivedEvent, OnCacheReceivedEvent);
            NetworkRelay.RemoveListener(OperationCode.GetCacheCount, OnCacheCountResponse);
            NetworkRelay.RemoveListener(EventCode.BlackMarketPurchasesAvailableEvent, OnPacksUpdatedEvent);
        }

        /// <summary>
        /// Selects a sub-panel by key, defaulting to cards for null. It only switches toggles: all
        /// off, then the chosen one on. The panel itself appears when OnToggleClicked sees that
        /// toggle on.
        /// </summary>
        public void Setup(string panelKey = null) {
            var navigationToggle = GetNavigationToggle(panelKey);

            View.NavigationToggleGroup.SetAllTogglesOff();
            navigationToggle.isOn = true;
        }

        /// <summary>
        /// Maps a key to the ToggleCustom on its navigation item. Null maps to cards, and any other
        /// unlisted key throws.
        /// </summary>
        private ToggleCustom GetNavigationToggle(string panelKey) {
            if (panelKey == null || panelKey.Equals(CARDS_PANEL_KEY))
                return View.CardsNavigationItem.GetComponent<ToggleCustom>();
            if (panelKey.Equals(COMMODITIES_PANEL_KEY))
                return View.CommodityNavigationItem.GetComponent<ToggleCustom>();
            if (panelKey.Equals(CACHES_PANEL_KEY))
                return View.CacheNavigationItem.GetComponent<ToggleCustom>();
            if (panelKey.Equals(GLOBAL_PANEL_KEY))
                return View.GlobalNavigationItem.GetComponent<ToggleCustom>();
            if (panelKey.Equals(STORE_PANEL_KEY))
                return View.StoreNavigationItem.GetComponent<ToggleCustom>();

            throw new ArgumentNullException("There is no inventory sub-panel with the key " + panelKey);
        }

        public void OnToggleClicked(ToggleCustom toggleClicked) {
            if (_suppressToggles)
                return;

            // Toggles in a group also report being switched off; only the one turning on selects a
            // panel.
            if (toggleClicked.isOn) {
                var navigationItem = toggleClicked.GetComponent<NavigationItem>();

                var panelKey = navigationItem.NavigationKey;
                ShowPanel(panelKey);
            }
        }

        private void ShowPanel(string panelKey) {
            // Deactivates every sub-panel first so exactly one is left active.
            foreach (var panel in _panels.Values)
                panel.GetGameObject().SetActive(false);
            _currentSubPanel = _panels[panelKey];
            _currentSubPanel.GetGameObject().SetActive(true);

            // The filter control is configured before the sub-panel's Setup, which receives it and
            // filters through it.
            if (_panelFilters.ContainsKey(panelKey)) {
                View.FilterControl.gameObject.SetActive(true);
                View.FilterControl.Setup(
                    _panelFilters[panelKey], OnFilterClicked, OnInputChanged);
            } else {
                View.FilterControl.gameObject.SetActive(false);
            }

            _currentSubPanel.Setup(View.FilterControl);
            
        }

        /// <summary>
        /// Both filter callbacks ignore their argument and only make the current sub-panel
        /// refilter.
        /// </summary>
        private void OnInputChanged(string searchInput) {
            _currentSubPanel.OnFilterChanged();
        }

        private void OnFilterClicked(bool isOn) {
            _currentSubPanel.OnFilterChanged();
        }

        /// <summary>
        /// Badge values come straight from the local player's inventory totals. This runs on enable
        /// and on each PlayerInventoryChanged.
        /// </summary>
        public void OnCardsOrCommoditiesChanged() {
            var attachables = Prosper.Player.Me.Inventory.TotalAttachableCount;
            View.CardsNavigationItem.SetValue(attachables.ToString());

            var nonAttachables = Prosper.Player.Me.Inventory.TotalNonAttachableCount;
            View.CommodityNavigationItem.SetValue(nonAttachables.ToString());
        }

        /// <summary>
        /// Only sends the request; the label changes when the response reaches
        /// OnCacheCountResponse.
        /// </summary>
        public void OnCachesChanged() {
            NetworkRelay.SendOperation(OperationCode.GetCacheCount, new ParameterPair(
                ParameterCode.CacheCategory, CacheCategory.Unclaimed));
        }

        private void OnCacheCountResponse(ExitGames.Client.Photon.OperationResponse response) {
            // A non-zero return code leaves the previous count on the label.
            if (response.ReturnCode == 0) {
                Dictionary<byte, object> responseParameters = response.Parameters;

                int cachesUnclaimed = (int)ParameterCodeExtensions.Get(responseParameters, ParameterCode.Total);
                View.CacheNavigationItem.SetValue(cachesUnclaimed.ToString());
            }
        }

        private void PlayerHandler_PlayerInventoryChanged() {
            OnCardsOrCommoditiesChanged();
        }

        /// <summary>
        /// Does not touch the label; only OnPacksAvailableUpdated writes it.
        /// </summary>
        private void OnPacksUpdatedEvent(ExitGames.Client.Photon.EventData eventData) {
            GlobalInventoryHandler.Instance.UpdatePacksAvailable();
        }

        private void OnCacheReceivedEvent(ExitGames.Client.Photon.EventData eventData) {
            OnCachesChanged();
        }

        /// <summary>
        /// Re-requests the count whatever the return code.
        /// </summary>
        private void OnClaimCacheResponse(ExitGames.Client.Photon.OperationResponse response) {
            OnCachesChanged();
        }

        private void OnPacksAvailableUpdated(int packsAvailable) {
            View.GlobalNavigationItem.SetValue(packsAvailable.ToString());
        }
    }
}
