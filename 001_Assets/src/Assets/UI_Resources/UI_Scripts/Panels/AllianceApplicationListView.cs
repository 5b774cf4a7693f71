/*
 * Shows a sortable list of alliance applications. Initialize stores the applications, hands Sort
 * to the base ListView as its column callback through SetupColumns, and sorts once by name. Each
 * Sort call removes the existing rows, orders the stored sequence by the chosen column, and
 * creates one styled row per application under ListGroup, keeping the row components in Items.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Starborne.Commons.Entities;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AllianceApplicationListView : ListView
    {
        public List<AllianceApplicationListViewItem> Items;

        /// <summary>
        /// Enumerated again on every Sort, so the supplied sequence has to stay readable for as
        /// long as the view can be re-sorted.
        /// </summary>
        private IEnumerable<AllianceApplication> _applications;
        private ColumnCode _currentColumn;
        private bool _isDescending;

        public void Initialize(IEnumerable<AllianceApplication> applications)
        {
            // On the first call Items is null and there are no rows to remove; on later calls the
            // previous rows are cleared before the list is replaced.
            if (Items != null)
                ClearList();

            Items = new List<AllianceApplicationListViewItem>();
            _applications = applications;

            // Gives the base class a way to re-run Sort with any column code and direction; the
            // first sort below uses the defaults of Name, ascending.
            SetupColumns(Sort);

            Sort(ColumnCode.Name);
        }

        private void Sort(ColumnCode columnCode, bool isDescending = false)
        {
            // Both the instantiated rows and the component references in Items are dropped before
            // rebuilding, so repeated sorts do not stack duplicate rows.
            ClearList();
            Items.Clear();

            _currentColumn = columnCode;
            _isDescending = isDescending;

            IEnumerable<AllianceApplication> sortedContent;

            switch (columnCode)
            {
                case ColumnCode.Name:
                    // The key is the Player object that PlayerHandler returns for each PlayerId,
                    // so the order follows how that type compares.
                    sortedContent = !isDescending
                        ? _applications.OrderBy(a => Starborne.Client.Handlers.PlayerHandler.Instance.GetById(a.PlayerId))
                        : _applications.OrderByDescending(a => Starborne.Client.Handlers.PlayerHandler.Instance.GetById(a.PlayerId));
                    break;
                case ColumnCode.InvitedBy:
                    sortedContent = !isDescending
                        ? _applications.OrderBy(a => Starborne.Client.Handlers.PlayerHandler.Instance.GetById(a.PlayerId))
                        : _applications.OrderByDescending(a => Starborne.Client.Handlers.PlayerHandler.Instance.GetById(a.PlayerId));
                    break;
                // Any other column keeps the applications in the order they were supplied.
                default:
                    sortedContent = _applications;
                    break;
            }

            foreach (var app in sortedContent)
            {
                var go = Instantiate(StylingScheme.ListViewItem);
                var lvi = go.GetComponent<AllianceApplicationListViewItem>();

                lvi.Initialize(StylingScheme, app);

                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the new parent.
                go.transform.SetParent(ListGroup.transform, false);

                Items.Add(lvi);
            }
        }
    }
}
