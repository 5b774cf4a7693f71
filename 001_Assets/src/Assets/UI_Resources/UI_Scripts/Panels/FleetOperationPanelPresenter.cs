/*
 * Builds the fleet operations panel for the selected cell and the current formation. Setup runs
 * when the unit selection changes and, while the component is enabled, when fleets are added or
 * removed. For each of nine movement types, SetupOperationDetails works out whether the operation
 * is allowed and collects localized reasons. SetupOperationItem then creates an item whose toggle
 * can be used only when the operation is allowed. If a panel on the ExclusiveWithCellSelection
 * layer is showing, the panel is hidden instead.
 */
using System.Collections.Generic;
using Assets.UI_Resources.UI_Scripts.Panels.FleetOperations;
using Prosper;
using Prosper.Entities.Empires;
using Prosper.Entities.Stations;
using Prosper.UI;
using System.Linq;
using Assets.Code;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Starborne.Client.Handlers;
using Starborne.Commons.Events;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{    
    public class FleetOperationPanelPresenter : SingletonMonoBehaviour<FleetOperationPanelPresenter>
    {
        public string OperationInfoStringFormat = "{0} {1} {2}\n{3}\n\n{4}\n{5}"; 

        private FleetOperationPanel _view;

        private const string _error_noFleets = "fleetOp_error_noFleets";
        private const string _error_noIndustrials = "fleetOp_error_noIndustrials";
        private const string _error_noScouts = "fleetOp_error_noScouts";
        private const string _error_notAtHome = "fleetOp_error_notAtHome";
        /// <summary>
        /// The grounded reason reuses the fleet-cap key that FleetManagementPresenter also shows in
        /// its tooltip.
        /// </summary>
        private const string _error_grounded = "navy_fleetCount_maxFleetCountExceeded";

         public FleetOperationPanel View
         {
             get { return _view ?? (_view = GetComponent<FleetOperationPanel>()); }
         }

        protected void Start()
        {
            // The selection subscriptions last for the whole component lifetime, while the fleet
            // subscriptions in OnEnable last only while it is enabled.
            UnitSelectionHandler.SelectionChanged += UnitSelectionHandler_SelectionChanged;
            FleetOperationHandler.SelectionCleared += OnSelectedSelectionCleared;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            UnitSelectionHandler.SelectionChanged -= UnitSelectionHandler_SelectionChanged;
            FleetOperationHandler.SelectionCleared -= OnSelectedSelectionCleared;
        }

        protected void OnEnable()
        {
            FleetHandler.FleetsAdded += FleetsChanged;
            FleetHandler.FleetsRemoved += FleetsChanged;
        }

        protected void OnDisable()
        {
            FleetHandler.FleetsAdded -= FleetsChanged;
            FleetHandler.FleetsRemoved -= FleetsChanged;
        }

        private void FleetsChanged(Fleet[] obj)
        {
            Setup(UnitSelectionHandler.Formation);
        }

        void UnitSelectionHandler_SelectionChanged()
        {
            Setup(UnitSelectionHandler.Formation);
        }

        public void Setup(Formation formation)
        {
            // The view is cleared before the visibility check, so the hidden branch also leaves no
            // stale items.
            View.Clear();

            if (!UI_PanelManager.Instance.IsShowing(UI_Manager.SortingLayers.ExclusiveWithCellSelection))
            {
                // SetupOperationDetails reads cell.Station, so this branch needs a selected cell.
                var cell = CellSelector.SelectedCell;

                // The order of this list sets the order of the items in the container.
                var opTypes = new List<MovementType>
                {
                    MovementType.Deployment,
                    MovementType.Assault,
                    MovementType.Raid,
                    MovementType.CompleteEvent,
                    MovementType.BuildStation,
                    MovementType.BuildOutpost,
                    MovementType.UpgradeOutpost,
                    MovementType.Scan,
                    MovementType.Recon
                };
                
                var empire = Player.Me.Empire;
                // This is worked out once per Setup. A missing empire counts as not grounded.
                var grounded = empire != null && empire.IsOverFleetCap();
                
                foreach (var opType in opTypes)
                    SetupOperationDetails(cell, formation, opType, grounded);

                View.OnToggle(true);
            }
            else
            {
                View.OnToggle(false);
            }
        }

        private void SetupOperationDetails(Prosper.Board.Cell cell, Formation formation, MovementType type, bool grounded)
        {

            List<string> details = new List<string>();
            var station = cell.Station;
            // Deployment always counts as at home. Any other type needs the cell's station to be
            // owned by Player.Me.
            bool isAtHome = type == MovementType.Deployment || (station != null && station.Owner == Player.Me);
            bool hasFleet = formation.Any();
            // hasIndustrial and hasScout say whether the operation type needs that unit.
            // containsIndustrial and containsScout say whether the formation has one.
            bool hasIndustrial = type == MovementType.BuildStation || type == MovementType.BuildOutpost || type == MovementType.UpgradeOutpost;
            bool hasScout = type == MovementType.Scan || type == MovementType.Recon;
            bool containsIndustrial = formation.Any(f => f.Type == UnitType.Industrial);
            bool containsScout = formation.Any(f => f.Type == UnitType.Scout);

            // The first line is the localized key "fleetOp_" plus the enum name, followed by an
            // empty line.
            details.Add(string.Format("fleetOp_{0}", type).Loc());
            details.Add(string.Empty);
            
            // The grounded reason replaces all the others. Otherwise notAtHome may be added, plus
            // at most one of noFleets, noIndustrials or noScouts.
            if (grounded)
                details.Add(_error_grounded.Loc());
            else
            {
                if (isAtHome == false)
                    details.Add(_error_notAtHome.Loc());
                
                if (hasFleet == false)
                    details.Add(_error_noFleets.Loc());
                else if (hasIndustrial && containsIndustrial== false)
                    details.Add(_error_noIndustrials.Loc());
                else if (hasScout && containsScout == false)
                    details.Add(_error_noScouts.Loc());
            }
            
            // Example: a Scan at the player's own station with one Industrial gives hasFleet true,
            // isAtHome true, hasScout true and containsScout false, so the item is inactive. An
            // empty formation is inactive for every type.
            var active = hasFleet && (isAtHome && (!hasIndustrial || hasIndustrial && containsIndustrial) && (!hasScout || hasScout && containsScout));
            active = active && !grounded;
           
            SetupOperationItem(type, active, details.ToArray());
        }

        public void OnSelectedSelectionCleared()
        {
            // GetComponentsInChildren with no argument skips inactive objects.
            var toggles = View.OperationContainer.GetComponentsInChildren<FleetOperationItem>();

            foreach (var toggle in toggles)
            {
                toggle.Toggle.isOn = false;
            }
        }

        private void SetupOperationItem(MovementType operationType, bool active, params string[] details)
        {
            var go = View.CreateOperationItem();
            var foi = go.GetComponent<FleetOperationItem>();

            // A non-interactable item is still shown and still shows its reasons on hover.
            foi.Toggle.interactable = active;
            foi.Toggle.group = View.ToggleGroup;
            foi.Toggle.isOn = false;

            foi.Setup(operationType, details);
        }
         
    }
}
