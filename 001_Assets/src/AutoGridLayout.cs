/*
 * Turns a grid layout into one that fills its rect. It fixes either the column or the row count
 * and derives the other from the child count. It then sets cellSize so the cells, spacing and
 * padding fit exactly.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

[ExecuteInEditMode, AddComponentMenu("Layout/Auto Grid Layout Group", 152)]
public class AutoGridLayout : GridLayoutGroup {

    [SerializeField] bool m_IsColumn = false;
    [SerializeField] int m_Column = 1;
    [SerializeField] int m_Row = 1;

    public override void CalculateLayoutInputHorizontal()
    {
        // The base pass runs first, and cellSize is then overwritten before the grid places its
        // children.
        base.CalculateLayoutInputHorizontal();
        float rowCount = -1f;
        float columnCount = -1f;
        if (m_IsColumn)
        {
            columnCount = m_Column;
            // A zero or negative setting falls back to 1, which also avoids dividing by zero
            // below.
            if (columnCount <= 0)
            {
                columnCount = 1f;
            }
            // For example, 7 children in 3 columns need ceil(7/3), which is 3 rows.
            rowCount = Mathf.CeilToInt((float)transform.childCount / columnCount);
        }
        else
        {
            rowCount = m_Row;
            if (rowCount <= 0)
            {
                rowCount = 1f;
            }
            columnCount = Mathf.CeilToInt((float)transform.childCount / rowCount);
        }
        float cellHeight = (rectTransform.rect.height - (rowCount - 1) * spacing.y - (padding.top + padding.bottom)) / rowCount;
        // For example, a width of 300, spacing of 10, no padding and 3 columns give (300 - 20) /
        // 3, about 93.3 per cell.
        float cellWidth = (rectTransform.rect.width - (columnCount - 1) * spacing.x - (padding.right + padding.left)) / columnCount;
        cellSize = new Vector2(cellWidth, cellHeight);
    }
}
