/*
 * Lists a set of stations as rows in a sortable list view. Initialize stores the stations, wires
 * column clicks to sorting and builds the rows. Each click sorts the stored sequence by that
 * column's value and rebuilds every row, keeping the created row components in Items.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.UI_Resources.UI_Scripts.Utility;
using Photon.SocketServer.Rpc;
using Prosper;
using Prosper.Entities.Stations;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class PlayerStationListView : ListView
    {
        [Header("Player Station List View")]

        private IEnumerable<Station> _stations;
        public List<PlayerStationListViewItem> Items = new List<PlayerStationListViewItem>();

        public void Initialize(IEnumerable<Station> stations)
        {
            _stations = stations;
            SetupColumns(OnColumnClicked);

            SetupList(_stations);


        }

        private void OnColumnClicked(ColumnCode columnCode, bool descendingOrder = false)
        {
            var list = Sort(columnCode, descendingOrder);
            SetupList(list);
        }

        private IEnumerable<Station> Sort(ColumnCode columnCode, bool descendingOrder = false)
        {
            try
            {
                // Each sort starts from the stored stations, not from the previous order. The
                // ordering is stable, so stations with equal column values keep their original
                // relative order.
                return descendingOrder 
                    ? _stations.OrderByDescending(s => StationListViewHelper.GetColumnValue(s, columnCode)) 
                    : _stations.OrderBy(s => StationListViewHelper.GetColumnValue(s, columnCode));
            }
            catch (System.Exception)
            {
                return _stations;
            }
        }

        private void SetupList(IEnumerable<Station> list)
        {
            // ClearList and Items.Clear run first, so the rows and Items end up matching only the
            // new list.
            ClearList();

            Items.Clear();
            foreach (var station in list)
            {
                var item = Instantiate(StylingScheme.ListViewItem);
                var listItem = item.GetComponent<PlayerStationListViewItem>();
                listItem.Initialize(StylingScheme, station);

                // Passing false keeps the row prefab's local layout values under ListGroup.
                item.transform.SetParent(this.ListGroup.transform, false);
                Items.Add(listItem);
            }
        }
    }
}
