/*
 * Shows one of the player's stations in the planner. Display stores the station, refreshes the
 * header labels, the building queue and the totals, then hands the station to PlannerLayout. While
 * enabled, the component creates a building queue presenter and subscribes to station and outpost
 * events; OnDisable destroys that presenter and removes the same handlers, so the two lists must
 * stay in step. Each handler ignores other stations, redraws the totals and forwards only the
 * changed part to the layout. NextStation and PreviousStation cycle through the player's stations
 * with wraparound.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Prosper.Client.Localization;
using Prosper.Entities.Stations;
using Prosper.UI;
using Prosper.Entities.Outposts;
using Prosper.ClientObjects.Requests;
using Prosper.Attributes.Cards;
using Prosper;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Panels {
    public class StationPlanner : MonoBehaviour {
        /// <summary>
        /// {0} receives the free slot count and {1} the total building slots; for example, 3 free
        /// of 8 shows "Available Administrators: 3 / 8".
        /// </summary>
        private const string _availableSlotsCountText = "Available Administrators: {0} / {1}";
         
        public PlannerLayout Layout;      

        public GameObject StationNavigationContainer;
        public TextMeshProUGUI CurrentStationNameLabel;
        public TextMeshProUGUI NumSlotsLeftLabel;
        public TextMeshProUGUI ResourcesLabel;
        public InfluenceBarPresenter InfluenceProgressBar;

        public RectTransform BuildingQueueContainer;
        public GameObject BuildingQueuePrefab;
        /// <summary>
        /// It exists only between OnEnable and OnDisable, so Display and UpdateTotals depend on the
        /// component being enabled.
        /// </summary>
        private BuildingQueuePresenter _buildingQueue;

        /// <summary>
        /// Null means no station is shown, and Update and OnResourcesUpdated then skip all work.
        /// </summary>
        private Station _station;

        protected void OnEnable() {
            // A new presenter is created on each enable, paired with the Destroy in OnDisable, so
            // the container holds one queue per enabled period.
            _buildingQueue = UI_PrefabImporter.Import(BuildingQueuePrefab.gameObject, BuildingQueueContainer).GetComponent<BuildingQueuePresenter>();

            Starborne.Client.Handlers.StationHandler.StationLevelUpdated += OnStationLevelChanged;
            Starborne.Client.Handlers.StationHandler.StationBuildingLevelsUpdated += OnStationBuildingsUpdated;
            Starborne.Client.Handlers.StationHandler.StationCardAdded += OnStationCardsChanged;
            Starborne.Client.Handlers.StationHandler.StationCardRemoved += OnStationCardsChanged;
            Starborne.Client.Handlers.StationHandler.StationBuildingQueueItemAdded += OnStationBuildingQueueItemChanged;
            Starborne.Client.Handlers.StationHandler.StationBuildingQueueItemRemoved += OnStationBuildingQueueItemChanged;
            Starborne.Client.Handlers.OutpostHandler.Instance.OutpostsAdded += OnOutpostsChanged;
            Starborne.Client.Handlers.OutpostHandler.Instance.OutpostsRemoved += OnOutpostsChanged;
            Starborne.Client.Handlers.StationHandler.StationResourcesUpdated += OnResourcesUpdated;
        }

        protected void OnDisable() {
            // Destroying here stops presenters from piling up under the container across repeated
            // enable/disable cycles.
            GameObject.Destroy(_buildingQueue.gameObject);
            _buildingQueue = null;

            Starborne.Client.Handlers.StationHandler.StationLevelUpdated -= OnStationLevelChanged;
            Starborne.Client.Handlers.StationHandler.StationBuildingLevelsUpdated -= OnStationBuildingsUpdated;
            Starborne.Client.Handlers.StationHandler.StationCardAdded -= OnStationCardsChanged;
            Starborne.Client.Handlers.StationHandler.StationCardRemoved -= OnStationCardsChanged;
            Starborne.Client.Handlers.StationHandler.StationBuildingQueueItemAdded -= OnStationBuildingQueueItemChanged;
            Starborne.Client.Handlers.StationHandler.StationBuildingQueueItemRemoved -= OnStationBuildingQueueItemChanged;
            Starborne.Client.Handlers.OutpostHandler.Instance.OutpostsAdded -= OnOutpostsChanged;
            Starborne.Client.Handlers.OutpostHandler.Instance.OutpostsRemoved -= OnOutpostsChanged;
            Starborne.Client.Handlers.StationHandler.StationResourcesUpdated -= OnResourcesUpdated;
        }

        private void Update() {
            // Redraws the totals every frame while a station is set, including rebuilding the
            // resource string.
            if (_station != null) UpdateTotals();
        }

        public void Display(Station station) {
            _station = station;

            // Display(null) clears the station and returns without touching the labels, so the old
            // text stays but per-frame updates stop.
            if (_station == null) return;

            // The navigation arrows appear only when the player owns more than one station.
            StationNavigationContainer.SetActive(Player.Me.Stations.Count() > 1);

            CurrentStationNameLabel.text = _station.Name;
            _buildingQueue.Setup(_station);

            UpdateTotals();
            Layout.Display(_station);
        }

        private void UpdateTotals() {
            NumSlotsLeftLabel.text = string.Format(_availableSlotsCountText, this.NumberOfFreeSlots, _station.BuildingSlots);
            InfluenceProgressBar.Set(_station);
            _buildingQueue.UpdateRemainingSlots();

            // Each amount is cast to int before formatting. The third Format argument holds the
            // icon in {0}, a non-breaking space, and the number in {1} inside a TextMeshPro mspace
            // tag that gives the digits a fixed width. Plain spaces separate the three groups.
            DynamicResource resources = _station.CurrentResources;

            string resourcesText = UI_Manager.Format("<sprite=\"ResIcons\" name=\"Metal\">", (int)resources.Metals, "{0}\u00A0<mspace=2.5em>{1}</mspace>") + " ";
            resourcesText += UI_Manager.Format("<sprite=\"ResIcons\" name=\"Gas\">", (int)resources.Gases, "{0}\u00A0<mspace=2.5em>{1}</mspace>") + " ";
            resourcesText += UI_Manager.Format("<sprite=\"ResIcons\" name=\"Crystal\">", (int)resources.Crystals, "{0}\u00A0<mspace=2.5em>{1}</mspace>");
            ResourcesLabel.text = resourcesText;
        }

        public int NumberOfFreeSlots { get { return _station.BuildingSlotsRemaining; } }

        public void NextStation() {
            // Offset +1 selects the next station in Player.Me.Stations order.
            Station station = GetStation(1);

            Display(station);
            // The old cell is deselected before the new one is selected, so only one cell stays
            // highlighted. The camera then moves to the new station.
            CellSelector.DeselectCell();
            CellSelector.SelectCell(station.Cell);
            RtsCameraControl.Instance.GoToStation(station);
        }

        public void PreviousStation() {
            // Offset -1 selects the previous station, wrapping from the first to the last.
            Station station = GetStation(-1);

            Display(station);
            CellSelector.DeselectCell();
            CellSelector.SelectCell(station.Cell);
            RtsCameraControl.Instance.GoToStation(station);
        }

        private Station GetStation(int indexOffset) {
            List<Station> stations = Player.Me.Stations.ToList();

            int currentStationIndex = stations.IndexOf(_station);
            // This throws when the displayed station is not in the player's list, including when
            // no station is set.
            if (currentStationIndex == -1) throw new IndexOutOfRangeException();

            // Mathf.Repeat wraps the index into range. With 4 stations, index 3 + 1 becomes
            // Repeat(4,4) = 0, and index 0 − 1 becomes Repeat(−1,4) = 3. RoundToInt turns the
            // float result back into an index.
            return stations[
                Mathf.RoundToInt(Mathf.Repeat(currentStationIndex + indexOffset, stations.Count))
            ];
        }

        private void OnStationCardsChanged(Station station, AttachedCard attachedCard) {
            if (station != _station) return;

            UpdateTotals();

            // The attached card's Index is cast to a slot index, so only that slot is refreshed in
            // the layout.
            Layout.UpdateCards(station, (CardSlotIndex)attachedCard.Index);
        }

        private void OnStationBuildingsUpdated(Station station, IDictionary<int, int> buildingLevels) {
            if (_station != station) return;

            UpdateTotals();

            // Only the building type ids (the dictionary keys) are passed on; the layout is not
            // given the new level values.
            Layout.UpdateBuildings(station, buildingLevels.Keys.ToArray());
        }

        private void OnOutpostsChanged(Outpost[] outposts) {
            // Nothing is redrawn unless at least one of the changed outposts belongs to the
            // displayed station.
            var outpostsInStation = outposts.Where(o => o.Station == _station).ToArray();

            if (outpostsInStation.Any()) {
                UpdateTotals();
                Layout.UpdateOutpost(_station, outpostsInStation);
            }
        }

        private void OnStationBuildingQueueItemChanged(Station station, ConstructionRequest construction) {
            if (station != _station) return;

            UpdateTotals();

            // Only the building type named by the queue item is refreshed.
            Layout.UpdateBuildings(station, new int[] { construction.BuildingTypeId });
        }

        /// <summary>
        /// Unlike the other handlers, a level change redisplays the whole layout rather than
        /// patching one part.
        /// </summary>
        [ContextMenu("OnStationConstructionChanged")]
        private void OnStationLevelChanged(Station station) {
            if (station != _station) return;

            UpdateTotals();

            Layout.Display(_station);
        }

        /// <summary>
        /// Fires for any set of stations, so totals are redrawn without filtering whenever a station is displayed.
        /// </summary>
        private void OnResourcesUpdated(Station[] stations) {
            // This guard is needed because UpdateTotals reads the station.
            if (_station == null) return;
            UpdateTotals();
        }

    }
}
