/*
 * Fills the fleet selection panel for one board cell and keeps it current. Setup clears the view,
 * writes the top line with supplied and operating officer counts, creates a FleetItem for each
 * owned fleet stationed on the cell and passes the current formation to the operations panel.
 * While enabled it listens to movement, fleet and supplier events, and rebuilds the whole panel
 * with Setup whenever an event touches this cell. The selection is cleared when the panel is
 * disabled.
 */
using JetBrains.Annotations;
using Prosper;
using Prosper.Entities.Stations;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Events;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class FleetSelectionPanelPresenter : Presenter<FleetSelectionPanel>
    {
        [UsedImplicitly]
        void OnEnable()
        {
            MovementEventHandler.MovementsAdded += Movement_Changed;
            MovementEventHandler.MovementsRemoved += Movement_Changed;
            FleetHandler.FleetsAdded += OnFleetsChanged;
            FleetHandler.FleetsRemoved += OnFleetsChanged;
            FleetManager.FleetUpdated += FleetManager_FleetChanged;
            FleetHandler.FleetSupplierSet += OnFleetSupplierChanged;
            FleetHandler.FleetPositionChanged += FleetManager_FleetChanged;
            FleetHandler.FleetSizeChanged += FleetManager_FleetChanged;
            FleetHandler.FleetLeftPosition += OnFleetLeftPosition;
        }

        [UsedImplicitly]
        void OnDisable()
        {
            MovementEventHandler.MovementsAdded -= Movement_Changed;
            MovementEventHandler.MovementsRemoved -= Movement_Changed;
            FleetHandler.FleetsAdded -= OnFleetsChanged;
            FleetHandler.FleetsRemoved -= OnFleetsChanged;
            FleetManager.FleetUpdated -= FleetManager_FleetChanged;
            FleetHandler.FleetSupplierSet -= OnFleetSupplierChanged;
            FleetHandler.FleetPositionChanged -= FleetManager_FleetChanged;
            FleetHandler.FleetSizeChanged -= FleetManager_FleetChanged;
            FleetHandler.FleetLeftPosition -= OnFleetLeftPosition;
        
            // Closing the panel also clears the fleet selection, so the formation does not outlive
            // the list that built it.
            UnitSelectionHandler.ClearSelection();
        }
        
        /// <summary>
        /// Cell the panel was last set up for; every event handler compares against its position.
        /// </summary>
        private Prosper.Board.Cell _cell;
        
        private const string _topInfoFormat = "{0} <size=17><font=\"Agency-Regular SDF\"> {1}</font></size>";

        public void Setup(Prosper.Board.Cell cell)
        {
            View.Clear();

            _cell = cell;
            
            // On a station cell the count is the fleets the station services; on any other cell it
            // is the fleets standing there.
            var suppliedFleetCount = (!_cell.HasStation ? _cell.Fleets : _cell.Station.FleetsServiced).Count();
            // An outpost cell takes its stacking limit and penalty from the outpost's station, and
            // any other cell from its own station.
            var limit = !_cell.HasOutpost ? _cell.Station.StackingLimit : _cell.Outpost.Station.StackingLimit;
            var penalty = !_cell.HasOutpost ? _cell.Station.StackingPenalty : _cell.Outpost.Station.StackingPenalty;
            
            View.TopInfoLabel.text = string.Empty;

            if (_cell.HasStation)
            {
                var internalFleetCount = _cell.Station.Fleets.Count();
                // Station cells get an extra leading entry with the count of the station's own
                // fleets.
                View.TopInfoLabel.text += string.Format(_topInfoFormat, UI_Manager.Primary("fleet_panel_suppliedOfficers".Loc()), UI_Manager.Secondary(internalFleetCount.ToString()));
                View.TopInfoLabel.text += "    ";
            }

            string tooltip = $"{suppliedFleetCount} {"fleet_panel_operatingOfficersFromStation".Loc()}\nout of a maximum of {limit} {"global_officers".Loc()}.";
            
            if (penalty > 0)
                tooltip += $"\nOvercrowded: {(penalty*100d).ToString("##.0")}% Upkeep on all {"global_officers".Loc() }";
            
            // Example: 4 supplied fleets and a limit of 6 give "4/6", with the tooltip explaining
            // both numbers.
            var label = UI_Manager.AddTooltip($"{suppliedFleetCount}/{limit}", 
                tooltip);
            
            View.TopInfoLabel.text += string.Format(_topInfoFormat, UI_Manager.Primary("fleet_panel_opperatingOfficers".Loc()), label);
            
            SetupOwnedStationaryFleets();
            // Runs after the rows are built, using the selection the rows' toggles were just set
            // from.
            View.OperationsPanel.Setup(UnitSelectionHandler.Formation);
        }

        private void SetupOwnedStationaryFleets()
        {
            var me = PlayerManager.Me;
            // Sorted owned first, then by fleet type; since only owned fleets get rows, the list
            // is ordered by type.
            var fleets = FleetManager.StationaryAt(_cell.Position)
                .OrderBy(f => f.Owner == me ? 0 : 1) // owned fleets first
                .ThenBy(f => (byte) f.Type) // Sort Fleets by type within those owned groups
                .ToList();
            
            foreach (var f in fleets)
            {
                if (f.Owner == me)
                {
                    var gameObject = View.CreateFleetItem();
                    var ov = gameObject.GetComponent<FleetItem>();
                    ov.Setup(f, f.Owner != me);
                    // Hands the list's ScrollRect to the row so plain scrolling over it still
                    // scrolls the list.
                    ov.ScrollRect = View.ScrollRect;
                }
            }
        }
        
        private void OnFleetsChanged(params Fleet[] fleets)
        {
            // A rebuild happens if any added or removed fleet is on this cell.
            if(fleets.Any(x => x.Position == _cell.Position))
                Setup(_cell);
        }

        private void FleetManager_FleetChanged(Fleet fleet)
        {
            if (fleet != null && fleet.Position == _cell.Position)
                Setup(_cell);
        }
        
        private void OnFleetSupplierChanged(Fleet fleet, Station oldSupplier)
        {
            // Also rebuilds when the previous supplier stands on this cell, so its serviced count
            // drops after the fleet changes supplier.
            if ((fleet != null && fleet.Position == _cell.Position) || (oldSupplier != null && oldSupplier.Position == _cell.Position))
                Setup(_cell);
        }

        private void Movement_Changed(MovementEvent[] movements)
        {
            // Both arrivals and departures involving this cell trigger a rebuild.
            if (movements.Any(e => e.From == _cell.Position || e.To == _cell.Position))
                Setup(_cell);
        }
        
        private void OnFleetLeftPosition(HexIndex hex)
        {
            if (_cell.Position == hex)
                Setup(_cell);
        }
    }
}
