/*
 * Fills a list view with one AlliancesListViewItem row per alliance passed to Initialize, spawned
 * from the styling scheme's item prefab. Sort is handed to SetupColumns, and each call rebuilds
 * all rows in the enumeration order of the stored alliances.
 */
using System.Collections.Generic;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AlliancesListView : ListView
    {
        public List<AlliancesListViewItem> Items;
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

            Items = new List<AlliancesListViewItem>();
            _alliances = alliances;

            SetupColumns(Sort);
            Sort(ColumnCode.Name);
        }

        /// <summary>
        /// Both arguments go unread here, so the same stored order is used for every call.
        /// </summary>
        private void Sort(ColumnCode columnCode, bool isDescending = false)
        {
            ClearList();
            Items.Clear();

            foreach (var alliance in _alliances)
            {
                var go = Instantiate(StylingScheme.ListViewItem);
                var item = go.GetComponent<AlliancesListViewItem>();
                item.Initialize(StylingScheme, alliance);
                go.transform.SetParent(ListGroup.transform, false);
                Items.Add(item);
            }
        }
    }
}
