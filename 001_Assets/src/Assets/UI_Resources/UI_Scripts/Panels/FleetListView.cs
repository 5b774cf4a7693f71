/*
 * Shows fleets as rows in a sortable list, one pooled FleetListViewItem per fleet, parented under
 * the list group. Initialize creates the Items list, sets up the column headers and builds the
 * rows, largest MaxCount first. Clicking a column sorts the existing rows and reorders them in the
 * hierarchy rather than rebuilding them. While the view is enabled, fleet and station events add
 * rows, destroy removed ones or refresh rows matched by fleet Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.UI_Resources.UI_Scripts.Panels.FleetManagement;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;
using Starborne.Client.Handlers;
using Starborne.Shared.Commons.Entities.Events;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class FleetListView : ListView
    {
        [Header("Fleet List View")]
        public List<FleetListViewItem> Items;

        private IEnumerable<Fleet> _fleets;

        public FleetListView()
        {
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // The handlers are reached through their type, so they are static; each subscription
            // here has a matching removal in OnDisable, or a disabled view would go on receiving
            // updates.
            FleetHandler.FleetsAdded += CreateFleetItems;
            FleetHandler.FleetsRemoved += OnFleetsRemoved;
            // Rename, card, position and size events all share OnFleetChanged, which only
            // refreshes the one matching row.
            FleetHandler.FleetRenamed += OnFleetChanged;
            FleetHandler.FleetCardAdded += OnFleetChanged;
            FleetHandler.FleetCardRemoved += OnFleetChanged;
            FleetHandler.FleetPositionChanged += OnFleetChanged;
            FleetHandler.FleetSizeChanged += OnFleetChanged;
            // The old station passed with this event is ignored; only the fleet's own row is
            // refreshed.
            FleetHandler.FleetSupplierSet += OnFleetSupplierChanged;
            StationHandler.StationSupplyChanged += OnStationChanged;
            StationHandler.StationGarrisonChanged += OnStationGarrisonChanged;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            FleetHandler.FleetsAdded -= CreateFleetItems;
            FleetHandler.FleetsRemoved -= OnFleetsRemoved;
            FleetHandler.FleetRenamed -= OnFleetChanged;
            FleetHandler.FleetCardAdded -= OnFleetChanged;
            FleetHandler.FleetCardRemoved -= OnFleetChanged;
            FleetHandler.FleetPositionChanged -= OnFleetChanged;
            FleetHandler.FleetSizeChanged -= OnFleetChanged;
            FleetHandler.FleetSupplierSet -= OnFleetSupplierChanged;
            StationHandler.StationSupplyChanged -= OnStationChanged;
            StationHandler.StationGarrisonChanged -= OnStationGarrisonChanged;
        }

        public void Initialize(IEnumerable<Fleet> fleets)
        {
            Items = new List<FleetListViewItem>();
            _fleets = fleets;
            SetupColumns(OnColumnClicked);
            // OrderByDescending is stable, so fleets with equal MaxCount keep their input order.
            SetupList(_fleets.OrderByDescending(f => f.MaxCount));
        }

        private void OnColumnClicked(ColumnCode columnCode, bool isDescending = false)
        {
            // Sort returns a lazy sequence over Items, which ReorderItems enumerates exactly once.
            var items = Sort(columnCode, isDescending);
            ReorderItems(items);
        }

        private void ReorderItems(IEnumerable<FleetListViewItem> items)
        {
            foreach (var item in items)
            {
                // Moving each row to the end in sorted order leaves the children in that order:
                // sorted C, A, B ends as C, A, B.
                item.transform.SetAsLastSibling();
            }
        }

        private void SetupList(IEnumerable<Fleet> fleets)
        {
            ClearList();
            // ClearList belongs to the base view, so this class's own Items list has to be emptied
            // separately.
            Items.Clear();
            CreateFleetItems(fleets.ToArray());
        }

        private IEnumerable<FleetListViewItem> Sort(ColumnCode columnCode, bool isDescending = false)
        {
            IEnumerable<FleetListViewItem> items;
            switch (columnCode)
            {
                case ColumnCode.Name:
                    items = !isDescending ? Items.OrderBy(i => i.Fleet.Name) : Items.OrderByDescending(i => i.Fleet.Name);
                    break;
                case ColumnCode.Size:
                    items = !isDescending ? Items.OrderBy(i => i.Fleet.Count) : Items.OrderByDescending(i => i.Fleet.Count);
                    break;
                case ColumnCode.Type:
                    items = !isDescending ? Items.OrderBy(i => i.Fleet.Type) : Items.OrderByDescending(i => i.Fleet.Type);
                    break;
                case ColumnCode.Experience:
                    items = !isDescending ? Items.OrderBy(i => i.Fleet.Experience) : Items.OrderByDescending(i => i.Fleet.Experience);
                    break;
                case ColumnCode.Supplier:
                    items = !isDescending ? Items.OrderBy(i => i.Fleet.Station.Name) : Items.OrderByDescending(i => i.Fleet.Station.Name);
                    break;
                case ColumnCode.Location:
                    // Location sorts by the name of the board cell at each fleet's position.
                    items = !isDescending ? Items.OrderBy(i => Cell.At(i.Fleet.Position).Name) : Items.OrderByDescending(i => Cell.At(i.Fleet.Position).Name);
                    break;
                case ColumnCode.ETA:
                    // Only moving fleets are ordered by DateEnding, and idle fleets are appended
                    // after them in both directions; ascending with ETAs 5 and 2 plus one idle
                    // fleet gives 2, 5, idle.
                    items = !isDescending ? Items.Where(f => f.Fleet.Movement != null).OrderBy(i => i.Fleet.Movement.DateEnding).Concat(Items.Where(f => f.Fleet.Movement == null)) : Items.Where(f => f.Fleet.Movement != null).OrderByDescending(i => i.Fleet.Movement.DateEnding).Concat(Items.Where(f => f.Fleet.Movement == null));
                    break;
                case ColumnCode.Upkeep:
                    items = !isDescending ? Items.OrderBy(i => i.Fleet.Upkeep) : Items.OrderByDescending(i => i.Fleet.Upkeep);
                    break;
                case ColumnCode.Cards:
                    items = !isDescending ? Items.OrderBy(i => i.Fleet.CardSpace) : Items.OrderByDescending(i => i.Fleet.CardSpace);
                    break;
                default:
                    // An unhandled column keeps the current Items order, so the reorder leaves the
                    // rows as they are.
                    items = Items;
                    break;
            }
            return items;
        }

        private void OnStationGarrisonChanged(Station station)
        {
            foreach (var item in Items)
            {
                // A garrison change refreshes transfer values on every row with false, whereas a
                // fleet-level refresh passes true.
                item.UpdateShipTransferValues(false);
            }
        }

        private void OnStationChanged(Station station)
        {
            // A supply change refreshes only the rows of fleets attached to that station.
            UpdateFleetItem(station.Fleets.ToArray());
        }

        private void OnFleetChanged(Fleet fleet)
        {
            UpdateFleetItem(fleet);
        }

        private void OnFleetSupplierChanged(Fleet fleet, Station oldStation)
        {
            UpdateFleetItem(fleet);
        }

        private void OnFleetsRemoved(params Fleet[] fleets)
        {
            foreach (var fleet in fleets)
            {
                // Rows are matched by Id rather than by reference, and fleets with no row are
                // skipped.
                var item = Items.FirstOrDefault(i => i.Fleet.Id == fleet.Id);
                if (item != null)
                {
                    // The row is dropped from Items before it is destroyed, so later lookups never
                    // reach a destroyed object.
                    Items.Remove(item);
                    Destroy(item.gameObject);
                }
            }
        }

        private void UpdateFleetItem(params Fleet[] fleets)
        {
            foreach (var fleet in fleets)
            {
                var item = Items.FirstOrDefault(i => i.Fleet.Id == fleet.Id);
                if (item != null)
                {
                    // The row's own data is refreshed first, then its transfer values.
                    item.UpdateItem();
                    item.UpdateShipTransferValues(true);
                }
            }
        }

        private void CreateFleetItems(params Fleet[] fleets)
        {
            foreach (var fleet in fleets)
            {
                // Each row is pulled from the view element pool using the styling scheme's list
                // item template.
                var viewElement = SingletonMonoBehaviour<Code.Components.Object_Pools.ViewElementPool>.Instance.Pull(StylingScheme.ListViewItem.GetComponent<AViewElement>(), false);
                var item = viewElement.GetComponent<FleetListViewItem>();
                item.Initialize(StylingScheme, fleet);
                // With worldPositionStays false, the row keeps its local layout values under the
                // list group.
                viewElement.transform.SetParent(ListGroup.transform, false);
                // New rows are appended at the end whatever sort is active; adding fleets does not
                // re-sort.
                Items.Add(item);
            }
        }
    }
}
