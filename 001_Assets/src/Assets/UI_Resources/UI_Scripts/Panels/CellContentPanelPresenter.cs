/*
 * Shows what a board cell holds: the cell's sub-panel buttons, a summary and resource panel for a
 * station the local player owns, and one sub-panel at a time (fleets, hangar, visitors, station
 * details, cards, orders or outpost details). Setup(cell) is the entry point: it clears the view,
 * caches the cell and its station, and builds child panels by importing prefabs into containers on
 * the CellContentPanel view. ShowSubPanel destroys the previous sub-panel before importing the
 * next and records its type, so a later Setup can reopen the same type. Structure add/remove
 * events from the outpost and station handlers trigger a rebuild when they involve the shown
 * station, and Update refreshes resource figures each frame.
 */
using System;
using System.Linq;
using DG.Tweening;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.Client.Assets.Code.Systems.UI;
using Starborne.Client.Handlers;
using Starborne.Client.UI;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class CellContentPanelPresenter : SingletonMonoBehaviour<CellContentPanelPresenter>
    {
        /// <summary>
        /// The last sub-panel type requested; Setup reuses it for an owned station when the
        /// station's content reference lists it, otherwise it falls back to Fleets.
        /// </summary>
        public SubPanelType CurrentSubPanelType;

        private CellContentPanel _view;
        private ActiveStationPanelPresenter _activeStationPresenter;
        private ActiveOutpostPanelPresenter _activeOutpostPresenter;
        private CellButtonPanelPresenter _cellButtonPresenter;
        private StationResourceProductionPresenter _resourcePresenter;
        private FleetSelectionPanelPresenter _fleetSelectionPresenter;
        private GarrisonPanelPresenter _garrisonPresenter;
        /// <summary>
        /// The one sub-panel instance currently shown; ShowSubPanel destroys it (through Clear)
        /// before importing the next one.
        /// </summary>
        private GameObject _currentSubPanel;
        private Cell _cell;
        private Station _station;

        public CellContentPanel View
        {
            // Looks up the CellContentPanel on the same GameObject on first use and caches it.
            get { return _view ?? (_view = GetComponent<CellContentPanel>()); }
        }

        protected void OnEnable()
        {
            // Subscriptions are paired with the removals in OnDisable, so a disabled panel
            // receives no structure events and the handlers keep no reference to it.
            OutpostHandler.Instance.OutpostsAdded += OnStructuresAddedOrRemoved;
            OutpostHandler.Instance.OutpostsRemoved += OnStructuresAddedOrRemoved;
            StationHandler.StationsAdded += OnStructuresAddedOrRemoved;
            StationHandler.StationsRemoved += OnStructuresAddedOrRemoved;
        }

        protected void OnDisable()
        {
            OutpostHandler.Instance.OutpostsAdded -= OnStructuresAddedOrRemoved;
            OutpostHandler.Instance.OutpostsRemoved -= OnStructuresAddedOrRemoved;
            StationHandler.StationsAdded -= OnStructuresAddedOrRemoved;
            StationHandler.StationsRemoved -= OnStructuresAddedOrRemoved;
        }

        protected void Update()
        {

            // if there is no station or it isn't ours don't bother with anything
            if (_station == null) return;
            // Resource figures are refreshed every frame, but only for a station the local player
            // owns, since only then is the resource panel built.
            if (_station.Owner != Player.Me) return;

            if (_resourcePresenter != null)
                _resourcePresenter.UpdateResources();
        }


        private void OnStructuresAddedOrRemoved(IStructure[] structures)
        {
            // A rebuild happens only when the currently shown station is among the changed
            // structures; its position is read first so the cell at that position can be looked up
            // again and every panel rebuilt.
            if(structures.Contains(_station))
            {
                var pos = _station.Position;
                Setup(Cell.At(pos));
            }
        }

        public void Setup(Cell cell)
        {
            // Clearing the view and hiding the resource container first means a cell without an
            // owned station shows no leftover station panels.
            View.Clear();

            _cell = cell;
            _station = _cell.Station;
            View.StationResourcesContainer.gameObject.SetActive(false);

            // If the cell has a stations
            if((_station != null) && (_cell.Owner == Player.Me))
            {
                View.SubPanelButtonsContainer.gameObject.SetActive(true);
                SetupCellButtonsPanel();
            }
            else
            {
                View.SubPanelButtonsContainer.gameObject.SetActive(false);
            }

            if ((_station != null) && (_station.Owner == Player.Me))
            {
                SetupStationPanel();
                SetupStationResourcesPanel();
                View.StationResourcesContainer.gameObject.SetActive(true);

                // For example, if the last type was Hangar and the station's content reference
                // lists Hangar, Hangar is shown again; if the last type is not listed, Fleets is
                // shown instead.
                var stationSubPanels = _cellButtonPresenter.View.ContentReferences.First(cr => cr.Type == CellContentType.Station);
                var presentedSubPanel = stationSubPanels.Panels.Contains(CurrentSubPanelType) ? CurrentSubPanelType : SubPanelType.Fleets;
                ShowSubPanel(presentedSubPanel);
            }
            else
            {
                // Empty or enemy
                if (_cell.StationaryFleets.Any())
                {
                    ShowSubPanel(SubPanelType.Fleets);
                }
            }
        }

        private void SetupCellButtonsPanel()
        {
            // The button panel is imported once and kept, then set up again for each new cell,
            // unlike the station panels, which are destroyed and imported again.
            if (_cellButtonPresenter == null)
            {
                var button = ImportCellButtonsPanel();
                _cellButtonPresenter = button.GetComponent<CellButtonPanelPresenter>();
            }

            _cellButtonPresenter.Setup(_cell);
        }

        private void SetupStationResourcesPanel()
        {
            if (_station.Owner != Player.Me) return;

            // The old resource panel is destroyed before a new one is imported so only one is ever
            // parented to the resource container.
            if (_resourcePresenter != null)
                GameObject.Destroy(_resourcePresenter.gameObject);

            var go = ImportStationResPanel();
            _resourcePresenter = go.GetComponent<StationResourceProductionPresenter>();
            _resourcePresenter.Setup(_station);
        }

        private void SetupStationPanel()
        {
            if (_activeStationPresenter != null)
                GameObject.Destroy(_activeStationPresenter.gameObject);

            var go = ImportStationSummaryPanel();
            _activeStationPresenter = go.GetComponent<ActiveStationPanelPresenter>();
            _activeStationPresenter.Setup(_station);
        }

        /// <summary>
        /// The ContextMenu attribute also lists this method in the component's inspector menu.
        /// </summary>
        [ContextMenu("Import StationResourcesPanel")]
        private GameObject ImportStationResPanel()
        {
            return UI_PrefabImporter.Import(View.ResourcesStationPrefab, View.StationResourcesContainer);
        }

        [ContextMenu("Import StationPanel")]
        private GameObject ImportStationSummaryPanel()
        {
            return UI_PrefabImporter.Import(View.ActiveStationPanelPrefab, View.StructureSummaryContainer);
        }

        private GameObject ImportCellButtonsPanel()
        {
            return UI_PrefabImporter.Import(View.SubPanelButtonsPrefab, View.SubPanelButtonsContainer);
        }

        public void ShowSubPanel(SubPanelType type)
        {
            // The type is stored before any early return, so a Fleets request on a cell with
            // nothing to show still becomes the remembered type.
            CurrentSubPanelType = type;
            Clear();

            GameObject go;

            switch (type)
            {
                case SubPanelType.Fleets:
                    // Fleets needs either a structure or stationed fleets on the cell; with
                    // neither, the previous panel is gone and nothing replaces it.
                    if (!_cell.HasStructure && !_cell.StationaryFleets.Any())
                        return;
                    go = UI_PrefabImporter.Import(View.FleetSelectionPanelPrefab, View.SubPanelContainer);
                    _fleetSelectionPresenter = go.GetComponent<FleetSelectionPanelPresenter>();
                    _fleetSelectionPresenter.Setup(_cell);
                    _currentSubPanel = go;
                    break;
                case SubPanelType.Hangar:
                    go = UI_PrefabImporter.Import(View.GarrisonPanelPrefab, View.SubPanelContainer);
                    _garrisonPresenter = go.GetComponent<GarrisonPanelPresenter>();
                    _garrisonPresenter.Setup(_cell);
                    _currentSubPanel = go;
                    break;
				
                case SubPanelType.Visitors:
                    go = UI_PrefabImporter.Import(View.VisitingFleetsPanelPrefab, View.SubPanelContainer);
                    var visitPresenter = go.GetComponent<VisitingFleetsPresenter>();
                    visitPresenter.Setup(_cell);
                    _currentSubPanel = go;
                    break;

                case SubPanelType.StationDetails:
                    go = UI_PrefabImporter.Import(View.StationInfoPanelPrefab, View.SubPanelContainer);
                    var stationInfoPresenter = go.GetComponent<StationInfoPanel>();
                    stationInfoPresenter.Setup();
                    _currentSubPanel = go;
                    break;
                case SubPanelType.Cards:
                    go = UI_PrefabImporter.Import(View.StationCardsPanelPrefab, View.SubPanelContainer);
                    var cardInfoPanel = go.GetComponent<StationCardsPanel>();
                    cardInfoPanel.Setup();
                    _currentSubPanel = go;
                    break;
                case SubPanelType.Orders:
                    go = UI_PrefabImporter.Import(View.StationOrdersPanelPrefab, View.SubPanelContainer);
                    var stationOrdersPanel = go.GetComponent<StationSettingsPanel>();
                    // The orders panel is given null here, unlike the other panels, which receive
                    // the cell, its outpost or no argument.
                    stationOrdersPanel.Display(null);
                    _currentSubPanel = go;
                    break;
                case SubPanelType.OutpostDetails:
                    go = UI_PrefabImporter.Import(View.OutpostInfoPanelPrefab, View.SubPanelContainer);
                    var outpostInfoPanel = go.GetComponent<OutpostInfoPanel>();
                    outpostInfoPanel.Setup(_cell.Outpost);
                    _currentSubPanel = go;
                    break;
                default:
                    // Any type not handled above throws, so a new SubPanelType value needs its own
                    // case here.
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Each of these methods calls ShowSubPanel with one fixed type and takes no arguments, so
        /// callers can open a particular sub-panel directly.
        /// </summary>
        public void ShowFleetSubPanel()
        {
            CurrentSubPanelType = SubPanelType.Fleets;
            ShowSubPanel(CurrentSubPanelType);
        }

        public void ShowGarrisonSubPanel()
        {
            CurrentSubPanelType = SubPanelType.Hangar;
            ShowSubPanel(CurrentSubPanelType);
        }

        public void ShowVisitingFleetsSubPanel()
        {
            CurrentSubPanelType = SubPanelType.Visitors;
            ShowSubPanel(CurrentSubPanelType);
        }

        public void ShowStationDetailsSubPanel()
        {
            CurrentSubPanelType = SubPanelType.StationDetails;
            ShowSubPanel(CurrentSubPanelType);
        }

        public void ShowStationOrdersSubPanel()
        {
            CurrentSubPanelType = SubPanelType.Orders;
            ShowSubPanel(CurrentSubPanelType);
        }

        public void ShowStationCardsSubPanel()
        {
            CurrentSubPanelType = SubPanelType.Cards;
            ShowSubPanel(CurrentSubPanelType);
        }
        public void ShowOutpostDetailsSubPanel()
        {
            CurrentSubPanelType = SubPanelType.OutpostDetails;
            ShowSubPanel(CurrentSubPanelType);
        }
        private void Clear()
        {
            // The null check also covers a panel Unity has already destroyed, because destroyed
            // objects compare equal to null.
            if (_currentSubPanel != null)
                GameObject.Destroy(_currentSubPanel);
        }
    }
}
