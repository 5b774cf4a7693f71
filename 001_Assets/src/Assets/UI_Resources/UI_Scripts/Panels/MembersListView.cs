/*
 * Shows the alliance member list, sortable by last connection, name or rank. Initialize stores the
 * members, hands Sort to the base ListView as its column callback, and sorts by name. Each Sort
 * discards the old rows and builds one styled MembersListViewItem per member under ListGroup,
 * tracked in Items.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Starborne.Commons.Entities;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class MembersListView : ListView
    {
        public List<MembersListViewItem> Items;

        /// <summary>
        /// Enumerated again on each Sort, so the supplied sequence has to stay readable after
        /// Initialize returns.
        /// </summary>
        private IEnumerable<MemberListInfoHolder> _members;
        private ColumnCode _currentColumn;
        private bool _isDescending;

        public void Initialize(IEnumerable<MemberListInfoHolder> members)
        {
            // Items is null on the first call; on later calls the rows from the previous member
            // set are removed before the list is replaced.
            if (Items != null)
                ClearList();

            Items = new List<MembersListViewItem>();
            _members = members;

            SetupColumns(Sort);

            Sort(ColumnCode.Name);
        }

        private void Sort(ColumnCode columnCode, bool isDescending = false)
        {
            // Removes the shown rows and the stale references together, so a re-sort rebuilds the
            // list from scratch.
            ClearList();
            Items.Clear();

            _currentColumn = columnCode;
            _isDescending = isDescending;

            IEnumerable<MemberListInfoHolder> sortedContent;

            switch (columnCode)
            {
                // The key is the last log-off, so the sort is by how recent the last session was.
                case ColumnCode.LastConnection:
                    // Ascending puts the earliest log-off first, so the member absent longest
                    // leads; descending puts the most recently active first.
                    sortedContent = !isDescending
                        ? _members.OrderBy(i => i.Information.LastLogOff)
                        : _members.OrderByDescending(i => i.Information.LastLogOff);
                    break;
                case ColumnCode.Name:
                    sortedContent = !isDescending
                        ? _members.OrderBy(i => i.Player.Name)
                        : _members.OrderByDescending(i => i.Player.Name);
                    break;
                case ColumnCode.Rank:
                    sortedContent = !isDescending
                        ? _members.OrderBy(i => i.Information.PlayerRank)
                        : _members.OrderByDescending(i => i.Information.PlayerRank);
                    break;
                // Any other column keeps the members in the order they were supplied.
                default:
                    sortedContent = _members;
                    break;
            }

            foreach (var info in sortedContent)
            {
                var go = Instantiate(StylingScheme.ListViewItem);
                var lvi = go.GetComponent<MembersListViewItem>();

                lvi.Initialize(StylingScheme, info);

                // Passing false keeps the prefab's local layout values when the row is moved under
                // the list group.
                go.transform.SetParent(ListGroup.transform, false);

                Items.Add(lvi);
            }
        }
    }
}
