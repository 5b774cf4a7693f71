/*
 * Lists alliances as RivalsListViewItem rows in the order given to Initialize, and rebuilds the
 * rows whenever Sort is called, with Sort handed to SetupColumns. UpdateAlliance refreshes one
 * existing row in place, matched by alliance id, without rebuilding the list.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class RivalsListView : ListView
    {
        public List<RivalsListViewItem> Items;
        private IEnumerable<Prosper.Entities.Alliances.Alliance> _alliances;
        private ColumnCode _currentColumn;
        private bool _isDescending;

        /// <param name="alliances">Should already be sorted in whatever order you want</param>
        public void Initialize(IEnumerable<Prosper.Entities.Alliances.Alliance> alliances)
        {
            // Items is null only before the first Initialize. After that, the old rows are cleared
            // before the new list is made.
            if(Items != null)
            {
                ClearList();
            }

            Items = new List<RivalsListViewItem>();
            _alliances = alliances;

            SetupColumns(Sort);
            Sort(ColumnCode.Name, false);
        }

        private void Sort(ColumnCode columnCode, bool isDescending = false)
        {
            ClearList();
            Items.Clear();

            // The enumerable is walked again on every call, so a deferred query passed to
            // Initialize is evaluated once per rebuild.
            foreach (Prosper.Entities.Alliances.Alliance alliance in _alliances)
            {
                var go = Instantiate(StylingScheme.ListViewItem);
                var item = go.GetComponent<RivalsListViewItem>();
                item.Initialize(StylingScheme, alliance);
                go.transform.SetParent(ListGroup.transform, false);
                Items.Add(item);
            }
        }

        /// <summary>
        /// Refreshes the row whose alliance id matches. When no row has that id, for example an
        /// alliance not in the list, nothing changes.
        /// </summary>
        public void UpdateAlliance(Prosper.Entities.Alliances.Alliance alliance)
        {
            var item = Items.FirstOrDefault(i => i.Alliance.Id == alliance.Id);

            if (item != null)
            {
                item.UpdateAlliance(alliance);
            }
        }
    }
}
