/*
 * List view that shows one row per alliance from a sequence it is given, in that sequence's order.
 * Initialize stores the sequence, passes Sort to SetupColumns as its callback, and builds the
 * rows. UpdateAlliance refreshes a single row when an alliance changes.
 */
using Assets.Code.Components.Interface.Controls.ListView;
using Prosper.Entities.Alliances;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class RelationsListView : ListView
    {
        #region Private Fields

        public List<RelationsListViewItem> Items;
        private ColumnCode _currentColumn;
        private bool _isDescending;
        private IEnumerable<Prosper.Entities.Alliances.Alliance> _alliances; 
        #endregion

        public void Initialize(IEnumerable<Prosper.Entities.Alliances.Alliance> alliances)
        {
            if (Items != null)
            {
                ClearList();
            }
            Items = new List<RelationsListViewItem>();

            // The sequence is kept and enumerated again on each Sort, so a deferred filter query
            // is re-evaluated every time.
            _alliances = alliances;
            SetupColumns(Sort);
            Sort(ColumnCode.Name);
        }

        /// <summary>
        /// Destroys and rebuilds every row, creating them in the stored sequence's order.
        /// </summary>
        private void Sort(ColumnCode columnCode, bool isDescending = false)
        {
            ClearList();
            Items.Clear();
            foreach (var alliance in _alliances)
            {
                var itemGO = Instantiate(StylingScheme.ListViewItem);
                var item = itemGO.GetComponent<RelationsListViewItem>();
                item.Initialize(StylingScheme, alliance);
                itemGO.transform.SetParent(ListGroup.transform, false);

                Items.Add(item);
            }
        }

        public void UpdateAlliance(Prosper.Entities.Alliances.Alliance alliance)
        {
            // Rows are matched by id, so a different object for the same alliance still finds its
            // row; if nothing matches, nothing happens.
            var item = Items.FirstOrDefault(i => i.Alliance.Id == alliance.Id);
            if (item != null)
            {
                item.UpdateAlliance(alliance);
            }
        }
    }
}
