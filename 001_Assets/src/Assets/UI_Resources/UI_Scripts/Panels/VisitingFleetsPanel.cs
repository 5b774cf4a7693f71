/*
 * Shows the fleets of other players that are stationary on one board cell, one prefab row each,
 * with a label when there are none. The presenter keeps the cell given to Setup and rebuilds the
 * whole list from FleetManager whenever a movement, fleet, supplier, position or size event
 * touches that cell. Its handlers read _cell, so Setup must have run before any subscribed event
 * fires. Subscriptions are made in OnEnable and removed in OnDisable, so a disabled panel ignores
 * all events.
 */
using System.Linq;
using Assets.Code.Components.Interface;
using JetBrains.Annotations;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Events;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class VisitingFleetsPanel : ViewElementFade
	{
        public TextMeshProUGUI NoVisitorsLabel;
        public GameObject VisitingFleetPrefab;
        public RectTransform Container;

        /// <summary>
        /// The row is parented with worldPositionStays false, so it takes the container's layout
        /// space instead of keeping its world position.
        /// </summary>
        public FleetItem CreateVisitingFleetItem()
        {
            var gObj = Instantiate(VisitingFleetPrefab) as GameObject;
            gObj.transform.SetParent(Container, false);

            return gObj.GetComponent<FleetItem>();
        }

    }

    public class VisitingFleetsPresenter : Presenter<VisitingFleetsPanel>
    {
        private Cell _cell;

        [UsedImplicitly]
        private void OnEnable()
        {
            MovementEventHandler.MovementsAdded += Movement_Changed;
            MovementEventHandler.MovementsRemoved += Movement_Changed;
            
            FleetHandler.FleetsAdded += OnFleetsChanged;
            FleetHandler.FleetsRemoved += OnFleetsChanged;
            FleetManager.FleetUpdated += FleetManager_FleetChanged;
            FleetHandler.FleetSupplierSet += OnFleetSupplierChanged;
            FleetHandler.FleetPositionChanged += FleetManager_FleetChanged;
            FleetHandler.FleetSizeChanged += FleetManager_FleetChanged;
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            MovementEventHandler.MovementsAdded -= Movement_Changed;
            MovementEventHandler.MovementsRemoved -= Movement_Changed;
            
            FleetHandler.FleetsAdded -= OnFleetsChanged;
            FleetHandler.FleetsRemoved -= OnFleetsChanged;
            FleetManager.FleetUpdated -= FleetManager_FleetChanged;
            FleetHandler.FleetSupplierSet -= OnFleetSupplierChanged;
            FleetHandler.FleetPositionChanged -= FleetManager_FleetChanged;
            FleetHandler.FleetSizeChanged -= FleetManager_FleetChanged;
        }

        public void Setup(Cell cell)
		{
			// Every rebuild goes through here, and the handlers below pass the stored cell back
			// in.
			_cell = cell;
            SetupVisitors();
		}

        private void SetupVisitors()
        {
            // The query is deferred, so Any and the loop below each evaluate StationaryAt afresh;
            // only fleets whose owner is not the local player are kept.
            var fleets = from fleet in FleetManager.StationaryAt(_cell.Position)
                         where fleet.Owner != Player.Me
                         select fleet;

            // The label shows only when no visiting fleet is found.
            GetComponent<VisitingFleetsPanel>().NoVisitorsLabel.gameObject.SetActive(!fleets.Any());
            // The rows of the last setup go; each visitor gets a row anew.
            foreach (var row in View.Container.GetComponentsInChildren<FleetItem>(true))
            {
                Destroy(row.gameObject);
            }
            // Rows are created in the order StationaryAt yields fleets, and each gets true as
            // Setup's second argument.
            foreach (var fleet in fleets)
            {
                var fi = View.CreateVisitingFleetItem();
                fi.Setup(fleet, true);
            }
        }

        private void OnFleetsChanged(params Fleet[] fleets)
        {
            // One matching fleet in the batch is enough; the whole list is then rebuilt once.
            if (fleets.Any(x => x.Position == _cell.Position))
            {
                Setup(_cell);
            }
        }

        private void FleetManager_FleetChanged(Fleet fleet)
        {
            // A null fleet is ignored; otherwise only a fleet at this cell triggers a rebuild.
            if (fleet != null && fleet.Position == _cell.Position)
            {
                Setup(_cell);
            }
        }

        private void OnFleetSupplierChanged(Fleet fleet, Station oldSupplier)
        {
           // && binds tighter than ||, so either the fleet at this cell or its old supplier
           // station at this cell triggers a rebuild.
           if (fleet != null && fleet.Position == _cell.Position
               || oldSupplier != null && oldSupplier.Position == _cell.Position)
            {
                Setup(_cell);
            }
        }

        private void Movement_Changed(MovementEvent[] movements)
        {
            // A movement leaving or arriving at this cell counts, e.g. From equal to the cell with
            // To elsewhere.
            if (movements.Any(e => e.From == _cell.Position || e.To == _cell.Position))
            {
                Setup(_cell);
            }
        }
    }

}
