/*
 * Asset pairing a cell prefab with an array of column widths for list view items.
 */
using UnityEngine;

namespace Assets.Code.Components.Interface.ScriptableObjects
{
    [CreateAssetMenu( fileName = "Style_BaseListViewItem", menuName = "Styles/ListView/Style_BaseListViewItem", order = 3 )]
    public class StylingScheme_BaseListViewItem : ScriptableObject
    {
        public GameObject CellPrefab;
        public float[] ColumnWidths;
    }
}
