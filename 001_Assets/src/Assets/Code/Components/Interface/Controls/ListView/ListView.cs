using System;
using Assets.Code.Components.Interface.ScriptableObjects;
using UnityEngine;

namespace Assets.Code.Components.Interface.Controls.ListView
{
    /// <summary>
    /// Base of the column lists: builds one clickable header per column definition of its style
    /// and holds the rows under ListGroup; subclasses fill the rows and sort them when a header is
    /// clicked.
    /// </summary>
    public class ListView : ViewElement
    {
        [Header("List View")]
        public Style_ListView StylingScheme;
        public RectTransform ColumnGroup;
        public RectTransform ListGroup;

        /// <summary>
        /// Replaces the headers with one per column definition, in definition order; a click on
        /// one reports its column and the new sort direction to onColumnClicked.
        /// </summary>
        public void SetupColumns(Action<ColumnCode, bool> onColumnClicked)
        {
            Clear(ColumnGroup);

            foreach (var definition in StylingScheme.Definitions)
            {
                var cell = Instantiate(StylingScheme.ColumnCellPrefab);
                cell.transform.SetParent(ColumnGroup, false);

                var column = cell.GetComponent<ListViewColumn>();
                column.Setup(definition.ColumnCode, definition.ColumnStringID, definition.Width, definition.ColumnTooltip);
                column.ColumnClicked += onColumnClicked;
            }
        }

        /// <summary>
        /// Destroys every row under ListGroup.
        /// </summary>
        public void ClearList()
        {
            Clear(ListGroup);
        }

        private static void Clear(Transform group)
        {
            for (var i = group.childCount - 1; i >= 0; i--)
            {
                // Detached first, so the rows are gone from the group at once and not only when
                // the destroy takes effect.
                var child = group.GetChild(i);
                child.SetParent(null, false);
                Destroy(child.gameObject);
            }
        }
    }
}
