/*
 * Shared base for card-style inventory sub-panels. It filters the _cards array through the
 * FilterControl, orders the result newest-received first, and shows it one page at a time in
 * pooled slots. Setup stores the filter control and the player's inventory, and it must run before
 * OnFilterChanged, which uses both. _cards is not assigned here. Player-change, crafting and
 * cache-received hooks either re-render the current page or reset through Setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.UI_Resources.UI_Scripts.Filters;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CardsPanel;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Inventory;
using Starborne.Commons;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels {
    public abstract class ACardInventoryPanelPresenter : Presenter<CardInventoryPanel>, IInventorySubPanelPresenter,
        IFilterable {

        /// <summary>
        /// A card received at or after this moment gets a new badge in PopulateCardSlots.
        /// </summary>
        protected DateTime _lastViewedTimeStamp;

        protected CardInventory _inventory;
        protected int _currentPage;

        protected FilterControl _filterControl;
        protected Card[] _cards;

        /// <summary>
        /// A deferred LINQ chain. Every Count and Skip re-runs the filter and sort, so pages
        /// reflect the inventory at that moment.
        /// </summary>
        protected IEnumerable<Card> _viewableCards;

        public virtual void Setup(FilterControl filterControl) {
            _filterControl = filterControl;
            _inventory = Player.Me.Inventory;
            _currentPage = 0;
        }

        public GameObject GetGameObject() {
            return gameObject;
        }

        public void OnFilterChanged() {
            _viewableCards = _filterControl.Filter(_cards).OfType<Card>();

            // Newest received first; cards with equal ticks keep their filter order, because
            // OrderByDescending is stable.
            _viewableCards = _viewableCards.OrderByDescending(card => _inventory.GetCardIdLastReceivedTicks(card.ID));

            _currentPage = 0;
            SetupCurrentPage();
        }

        protected virtual void SetupCurrentPage() {
            UpdatePageNumber();

            var cards = _viewableCards.Skip(_currentPage * View.SlotsPerPage).Take(View.SlotsPerPage).ToArray();
            PopulateCardSlots(cards);
        }

        /// <summary>
        /// Always creates SlotsPerPage slots, and those past the end of cards stay empty. Cards
        /// with zero quantity are still shown, with the overlay on.
        /// </summary>
        private void PopulateCardSlots(Card[] cards) {
            View.Clear();

            for (int i = 0; i < View.SlotsPerPage; i++) {
                var inventorySlot = View.CreateSlot();

                if (i >= cards.Length) {
                    continue;
                }

                var card = cards[i];
                var cardItem = View.CreateCardItem();
                cardItem.Setup(card, true);

                var cardQuantity = _inventory.GetCardCount(cards[i].ID);
                inventorySlot.AddItem(cardItem.gameObject, cardQuantity);
                inventorySlot.Overlay(cardQuantity <= 0);

                var dateReceived = _inventory.GetCardIdLastReceivedTicks(card.ID);
                var dateReceivedAsDateTime = StarTime.At(dateReceived);
                // A Compare result below 1 means last-viewed is not after the receive time, so a
                // card received at that exact moment still counts as new.
                var isNewBadgeDisplayed = cardQuantity > 0 && DateTime.Compare(_lastViewedTimeStamp.ToUniversalTime(),
                                              dateReceivedAsDateTime.ToUniversalTime()) < 1;
                inventorySlot.ToggleNewItemIndicator(isNewBadgeDisplayed);
            }
        }

        public void PreviousPage() {
            if (_currentPage - 1 >= 0) {
                _currentPage--;
                SetupCurrentPage();
            }
        }

        public void NextPage() {
            // Example with 10 slots and 25 cards: page 0 advances (10 <= 25), page 1 advances (20
            // <= 25), and page 2 stops (30 > 25).
            if ((_currentPage + 1) * View.SlotsPerPage <= _viewableCards.Count()) {
                _currentPage++;
                SetupCurrentPage();
            }
        }

        private void UpdatePageNumber() {
            // The total is count / SlotsPerPage + 1 with integer division, so 25 cards at 10 per
            // page shows 1/3.
            View.PageNumberLabel.text = $"{_currentPage + 1}/{_viewableCards.Count() / View.SlotsPerPage + 1}";
        }

        /// <summary>
        /// Calls Setup with the same filter control, which here resets to page 0 and re-reads
        /// Player.Me.Inventory.
        /// </summary>
        protected virtual void OnPlayerChanged(Player player) {
            Setup(_filterControl);
        }

        protected virtual void OnCraftingOccurred(OperationResponse response) {
            // Only a successful crafting response on a visible panel re-renders.
            if (response.ReturnCode == 0 && View.ToggledOn) {
                OnInventoryChanged();
            }
        }

        protected virtual void OnCacheReceived(EventData data) {
            OnInventoryChanged();
        }

        /// <summary>
        /// Re-renders the current page without refiltering; the deferred _viewableCards picks up
        /// the new counts and order.
        /// </summary>
        protected virtual void OnInventoryChanged() {
            SetupCurrentPage();
        }
    }
}
