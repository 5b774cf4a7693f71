/*
 * Shows the player's unclaimed caches. RequestCaches clears the view, shows a loading dialog and
 * sends GetCaches. The response is sorted newest first, filtered through the FilterControl and
 * paged into pooled slots. Claims and received-cache events trigger a full re-request. A
 * last-viewed timestamp stored in prefs decides which caches get a new badge: it is read on enable
 * and moved forward on disable only when some cache is newer than it. Setup must supply the filter
 * control before a GetCaches response arrives, since OnFilterChanged uses it.
 */
using Assets.UI_Resources.UI_Scripts.Filters;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CachePanel;
using ExitGames.Client.Photon;
using Prosper;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Commons;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Entities.Caches.Claimed;
using Starborne.Commons.Networking;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CachePanel {
    public class CacheInventoryPanelPresenter : Presenter<CacheInventoryPanel>, IInventorySubPanelPresenter,
        IFilterable {
        /// <summary>
        /// Prefs key that stores the last-viewed time as ticks.
        /// </summary>
        private const string LAST_VIEWED_PREF_KEY = "cachesLastView";

        private DateTime _lastViewedTimeStamp;

        private ACache[] _caches;
        private IEnumerable<ACache> _viewableCaches;
        private int _currentPage;
        private FilterControl _filterControl;

        protected void OnEnable() {
            NetworkRelay.AddListener(OperationCode.GetCaches, OnGetCachesResponse);
            NetworkRelay.AddListener(EventCode.CacheReceivedEvent, OnCacheReceived);
            NetworkRelay.AddListener(OperationCode.ClaimCache, OnClaimCacheResponse);

            _currentPage = 0;

            // Read once per enable, so caches seen during this session stay badged until the panel
            // is disabled and opened again.
            var lastViewed = StarbornePrefs.GetLong(LAST_VIEWED_PREF_KEY);
            _lastViewedTimeStamp = StarTime.At(lastViewed);
        }

        protected void OnDisable() {
            NetworkRelay.RemoveListener(OperationCode.GetCaches, OnGetCachesResponse);
            NetworkRelay.RemoveListener(EventCode.CacheReceivedEvent, OnCacheReceived);
            NetworkRelay.RemoveListener(OperationCode.ClaimCache, OnClaimCacheResponse);

            // Advances and saves only when something newer was listed; an unchanged list leaves
            // the stored time as it is.
            if (_caches != null && _caches.Any(cache => cache.DateReceivedTicks > _lastViewedTimeStamp.Ticks)) {
                _lastViewedTimeStamp = StarTime.Now;
                StarbornePrefs.SetLong(LAST_VIEWED_PREF_KEY, _lastViewedTimeStamp.Ticks);
                StarbornePrefs.Save();
            }
        }

        public void Setup(FilterControl filterControl) {
            _filterControl = filterControl;
            RequestCaches();
        }

        private void Refresh() {
            RequestCaches();
        }

        public void RequestCaches() {
            // Cleared first so stale slots are not visible under the loading dialog.
            View.Clear();
            // The loading dialog is hidden when the GetCaches response arrives, whether it
            // succeeded or failed.
            SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ShowPlaceableLoadingDialog(View.transform, string.Empty);

            NetworkRelay.SendOperation(OperationCode.GetCaches, new ParameterPair(
                ParameterCode.CacheCategory, CacheCategory.Unclaimed));
        }

        private void OnGetCachesResponse(OperationResponse response) {
            // On failure, _caches keeps its previous contents and the view stays as RequestCaches
            // cleared it.
            if (response.ReturnCode != 0) {
                SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HidePlaceableLoadingDialog();
                return;
            }
            if (response.ReturnCode == 0) {
                var caches = (ACache[]) ParameterCodeExtensions.Get(
                    response.Parameters, ParameterCode.Caches);

                // Sorted once here. OnFilterChanged does not sort, so display order is whatever
                // Filter yields from this array.
                _caches = caches.OrderByDescending(cache => cache.DateReceivedTicks).ToArray();
                OnFilterChanged();
                SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HidePlaceableLoadingDialog();
                
            }
        }

        private void OnClaimCacheResponse(OperationResponse response) {
            // Only a successful claim reloads the list.
            if (response.ReturnCode == 0) {
                Refresh();
            }
        }

        /// <summary>
        /// Fills exactly SlotsPerPage slots, each set up with true; only the first caches.Length
        /// slots receive an item.
        /// </summary>
        public void SetupCaches(ACache[] caches) {
            View.Clear();

            for (int i = 0; i < View.SlotsPerPage; i++) {
                var inventorySlot = View.CreateSlot();
                inventorySlot.Setup(true);

                if (i < caches.Length) {
                    var cacheItem = View.CreateCacheItem();

                    var cache = caches[i];
                    cacheItem.Setup(cache);

                    // Pooled items are reused, so runtime listeners are cleared before Refresh is
                    // added, which keeps one Refresh listener per item.
                    cacheItem.Button.onClick.RemoveAllListeners();
                    cacheItem.Button.onClick.AddListener(Refresh);
                    inventorySlot.AddItem(cacheItem.gameObject, 0);

                    var dateReceived = StarTime.At(cache.DateReceivedTicks);
                    // New when last-viewed is at or before the receive time.
                    var isNewBadgeDisplayed = DateTime.Compare(_lastViewedTimeStamp.ToUniversalTime(),
                                                  dateReceived.ToUniversalTime()) < 1;
                    inventorySlot.ToggleNewItemIndicator(isNewBadgeDisplayed);
                }
            }
        }

        public GameObject GetGameObject() {
            return gameObject;
        }

        private void SetupCurrentPage() {
            var caches = _viewableCaches
                .Skip(_currentPage * View.SlotsPerPage)
                .Take(View.SlotsPerPage)
                .ToArray();

            SetupCaches(caches);
            UpdatePageNumber();
        }

        public void PreviousPage() {
            if (_currentPage - 1 >= 0) {
                _currentPage--;
                SetupCurrentPage();
            }
        }

        public void NextPage() {
            // Same rule as the card panel: with 10 slots and 25 caches, pages 0 to 2 are
            // reachable.
            if ((_currentPage + 1) * View.SlotsPerPage <= _viewableCaches.Count()) {
                _currentPage++;
                SetupCurrentPage();
            }
        }

        private void UpdatePageNumber() {
            // Integer division: 25 caches at 10 per page shows 1/3, and an empty list shows 1/1.
            View.PageNumberLabel.text = $"{_currentPage + 1}/{_viewableCaches.Count() / View.SlotsPerPage + 1}";
        }

        private void OnCacheReceived(ExitGames.Client.Photon.EventData eventData) {
            Refresh();
        }

        public void OnFilterChanged() {
            // Every filter change returns to the first page.
            _viewableCaches = _filterControl.Filter(_caches).OfType<ACache>();

            _currentPage = 0;
            SetupCurrentPage();
        }
    }
}
