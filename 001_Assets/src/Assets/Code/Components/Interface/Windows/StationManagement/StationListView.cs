/*
 * Shows a collection of stations as list rows that can be re-sorted by clicking a column header.
 * Initialize stores the station sequence, passes OnColumnClicked to the base list view's column
 * setup, and builds the rows. Each click sorts the stored sequence by the clicked column and
 * rebuilds the rows from scratch. Items mirrors the rows currently shown and is emptied on each
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Prosper.Entities.Stations;
using Starborne.Commons.ClientObjects.Requests;
using UnityEngine;


namespace Assets.Code.Components.Interface.Windows.StationManagement
{

    public class StationListView : ListView
    {
        [Header("Station List View")]
        private IEnumerable<Station> _stations;
        public List<StationListViewItem> Items = new List<StationListViewItem>();

        public StationListView() {  }

        public void Initialize(IEnumerable<Station> stations)
        {
            _stations = stations;
            SetupColumns(OnColumnClicked);
            SetupList(_stations);
        }

        #region Column Filtering

        private void OnColumnClicked(ColumnCode columnCode, bool descendingOrder = false)
        {

            var sortedList = Sort(columnCode, descendingOrder);
            SetupList(sortedList);
        }

        /// <summary>
        /// Returns a deferred LINQ ordering of _stations, evaluated only when SetupList enumerates
        /// it. A column code without a case returns _stations in its original order.
        /// </summary>
        private IEnumerable<Station> Sort(ColumnCode columnCode, bool descendingOrder = false)
        {
            switch (columnCode)
            {
                case ColumnCode.Influence:
                    return descendingOrder ? _stations.OrderByDescending(i => i.InfluenceYieldContribution) : _stations.OrderBy(i => i.InfluenceYieldContribution);
                case ColumnCode.Slots:
                    return descendingOrder ? _stations.OrderByDescending(i => i.BuildingSlots) : _stations.OrderBy(i => i.BuildingSlots);
                case ColumnCode.Metal:
                    return descendingOrder ? _stations.OrderByDescending(i => i.CurrentResources.Metals) : _stations.OrderBy(i => i.CurrentResources.Metals);
                case ColumnCode.Gas:
                    return descendingOrder ? _stations.OrderByDescending(i => i.CurrentResources.Gases) : _stations.OrderBy(i => i.CurrentResources.Gases);
                case ColumnCode.Crystal:
                    return descendingOrder ? _stations.OrderByDescending(i => i.CurrentResources.Crystals) : _stations.OrderBy(i => i.CurrentResources.Crystals);
                case ColumnCode.Labor:
                    return descendingOrder ? _stations.OrderByDescending(i => i.CurrentDeuterium) : _stations.OrderBy(i => i.CurrentDeuterium);
                case ColumnCode.BuildingQueueETA:
                    // Stations with a construction in progress are ordered by time left, and
                    // stations with none are appended after them in both directions, so idle
                    // stations always come last. For example, times 5 and 2 plus one idle station
                    // give 2, 5, idle ascending and 5, 2, idle descending.
                    return descendingOrder ? _stations.Where(s => s.BuildingHandler.CurrentConstruction != null).OrderByDescending(i => i.BuildingHandler.CurrentConstruction.TimeLeft).Concat(_stations.Where(i => i.BuildingHandler.CurrentConstruction == null)) :
                        _stations.Where(s => s.BuildingHandler.CurrentConstruction != null).OrderBy(i => i.BuildingHandler.CurrentConstruction.TimeLeft).Concat(_stations.Where(i => i.BuildingHandler.CurrentConstruction == null));
                case ColumnCode.ShipQueueETA:
                    // Orders by the CurrentUnitProduction value itself, not by a time, using the
                    // default comparer for that value's type.
                    return descendingOrder ? _stations.OrderByDescending(i => i.Garrison.CurrentUnitProduction) : _stations.OrderBy(i => i.Garrison.CurrentUnitProduction);
                case ColumnCode.Cards:
                    return descendingOrder ? _stations.OrderByDescending(i => i.AttachedCardsBySlot.Count) : _stations.OrderBy(i => i.AttachedCardsBySlot.Count);
                case ColumnCode.Name:
                    return descendingOrder ? _stations.OrderByDescending(i => i.Name) : _stations.OrderBy(i => i.Name);
                default:
                    break;
            }

            return _stations;
        }

        #endregion

        private void SetupList(IEnumerable<Station> list)
        {
            // Both the base list and Items are cleared first, so a rebuild doesn't leave rows from
            // the previous order next to the new ones.
            ClearList();
            Items.Clear();
            foreach (var station in list)
            {
                var gameObject = Instantiate(StylingScheme.ListViewItem);
                var listItem = gameObject.GetComponent<StationListViewItem>();

                listItem.Initialize(StylingScheme, station);

                // Passing false keeps the item's local transform values instead of its world
                // position, so it is placed by the list group.
                gameObject.transform.SetParent(this.ListGroup.transform, false);
                Items.Add(listItem);

            }
        }

    }

}
