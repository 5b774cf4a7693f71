/*
 * Rebuilds a mini card for each permanent or timed slot of the station in the selected cell, and
 * routes left clicks either to the card window or to the card picker. While the panel is enabled,
 * it listens to the station handler's card added and removed events. It rebuilds only when the
 * change concerns the station it last showed. Setup must run once before those events matter,
 * because _station stays null until then and every change is ignored.
 */
namespace Starborne.Client.Assets.Code.Systems.UI
{
    using System.Linq;
    using global::Assets.Code.Components.Interface;
    using global::Assets.UI_Resources.UI_Scripts;
    using global::Assets.UI_Resources.UI_Scripts.Controls;
    using Handlers;
    using Prosper.Attributes.Cards;
    using Prosper.Entities.Stations;
    using Prosper.UI;
    using Starborne.Shared.Commons.Attributes.Cards.Slots;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Shows the selected station's permanent and timed card slots. A click on a card opens it; a
    /// click on an empty slot opens the card picker for that slot.
    /// </summary>
    public class StationCardsPanel : ViewElementFade
    {
        [Header("Station Cards Panel")]
        public GameObject CardPrefab;

        public RectTransform CardContainer;

        /// <summary>
        /// The station from the last Setup; card events are matched against its Id.
        /// </summary>
        private Station _station;

        public override void OnEnable()
        {
            base.OnEnable();
            // Both events share one handler because any change to the station's cards leads to a
            // full rebuild.
            StationHandler.StationCardRemoved += OnStationCardUpdated;
            StationHandler.StationCardAdded += OnStationCardUpdated;
        }

        public override void OnDisable()
        {
            // Unsubscribing on disable keeps a hidden panel from rebuilding on card changes.
            StationHandler.StationCardRemoved -= OnStationCardUpdated;
            StationHandler.StationCardAdded -= OnStationCardUpdated;
            base.OnDisable();
        }

        private void OnStationCardUpdated(Station station, AttachedCard attachedCard)
        {
            if (_station != null && station.Id == _station.Id)
            {
                Setup();
            }
        }

        /// <summary>
        /// Reads the station from the selected cell and rebuilds a card per slot.
        /// </summary>
        public void Setup()
        {
            // The station is read again on every call, so a rebuild caused by a card event uses
            // whatever cell is selected at that moment.
            _station = CellSelector.SelectedCell.Station;

            foreach (Transform card in CardContainer)
            {
                // The click handler is detached before destruction so the old cards no longer
                // reach OnCardClicked.
                card.GetComponent<Card_Mini>().CardClicked -= OnCardClicked;
                Destroy(card.gameObject);
            }

            // Slots of any other kind get no card.
            var slots = _station.Cards.SlotConfiguration.Values.Where(slot => slot is PermanentSlot || slot is TimedSlot);
            foreach (ICardSlot slot in slots)
            {
                var card = Instantiate(CardPrefab);
                card.transform.SetParent(CardContainer, false);
                var cardControl = card.GetComponent<Card_Mini>();
                cardControl.Setup(_station.Cards.GetCardInSlot(slot.Index), slot, false);
                cardControl.CardClicked += OnCardClicked;
            }
        }

        private void OnCardClicked(AttachedCard card, CardSlotIndex slotIndex, bool isTimed, PointerEventData.InputButton inputButton)
        {
            if (inputButton != PointerEventData.InputButton.Left)
            {
                return;
            }
            // With no card, the picker opens for this slot, with the duration matching the slot
            // kind, timed or permanent; with a card, the card window opens with the station's card
            // set.
            if (card == null)
            {
                UI_PanelManager.Instance.Show<SelectCardDialog>().Setup(_station, isTimed ? CardDuration.Timed : CardDuration.Permanent, slotIndex, null, null);
            }
            else
            {
                UI_PanelManager.Instance.Show<CardWindow>().Setup(card, _station.Cards);
            }
        }
    }
}
