/*
 * List view style asset holding the column definitions, plus the prefabs for a list item and a
 * column cell. Each ColumnDefinition gives one column its code, string id, tooltip, row cell
 * prefab and width.
 */
using UnityEngine;

namespace Assets.Code.Components.Interface.ScriptableObjects
{
    using System.Collections.Generic;
    using Controls.ListView;

    [CreateAssetMenu( fileName = "Style_ListView", menuName = "Styles/ListView/Style_ListView", order = 1 )]
    public class Style_ListView : ScriptableObject
    {
        public List<ColumnDefinition> Definitions = new List<ColumnDefinition>();
        [SerializeField]
        public GameObject ListViewItem;
        [SerializeField]
        public GameObject ColumnCellPrefab;
    }

    [System.Serializable]
    public class ColumnDefinition
    {
        public ColumnCode ColumnCode;
        public string ColumnStringID;
        public string ColumnTooltip;
        public GameObject RowCellPrefab;
        public float Width;
    }
}
