using System.Collections.Generic;
using System.Linq;
using Prosper;
using UnityEngine;

namespace Assets.Code.Components.Renderers.CellColor
{
    /// <summary>
    /// One colour layer over the board, drawn by the renderer on the same object. Each cell holds a
    /// hover index (the group it lights up with), a colour index (into the material's gradient, or
    /// into the colour lookup when one is set) and a sub-highlight index (a member inside the
    /// group). Cells never written keep hover 0 and colour 0, which the layer shows as empty.
    /// </summary>
    public class CellPainter : MonoBehaviour
    {
        /// <summary>
        /// What the layer holds for one cell.
        /// </summary>
        public struct CellValue
        {
            public short HoverIndex;
            public float ColorIndex;
            public int SubHighlightIndex;
        }

        private readonly Dictionary<HexIndex, CellValue> _cells = new Dictionary<HexIndex, CellValue>();
        private HashSet<int> _highlighted = new HashSet<int>();
        private int _subHighlight;
        private Color32[] _colorLookup;
        private int _count;

        /// <summary>
        /// Writes one cell; a later write to the same cell replaces it.
        /// </summary>
        public void UpdateCellAt(HexIndex position, short hoverIndex = 0, float colorIndex = 0, int subHighlightIndex = 0)
        {
            _cells[position] = new CellValue
            {
                HoverIndex = hoverIndex,
                ColorIndex = colorIndex,
                SubHighlightIndex = subHighlightIndex,
            };
        }

        /// <summary>
        /// Every cell goes back to empty; highlights and the colour lookup are kept.
        /// </summary>
        public void ClearMap()
        {
            _cells.Clear();
        }

        /// <summary>
        /// The cells whose hover index is in the list are shown highlighted; each call replaces the
        /// previous list.
        /// </summary>
        public void Highlight(params int[] hoverIndices)
        {
            _highlighted = new HashSet<int>(hoverIndices);
        }

        /// <summary>
        /// Inside the highlighted groups, the cells with this sub-highlight index stand out; 0 marks
        /// none.
        /// </summary>
        public void SetSubHighlight(int subHighlightIndex)
        {
            _subHighlight = subHighlightIndex;
        }

        /// <summary>
        /// Colours by colour index (entry i for colour index i) instead of the material's gradient;
        /// lookupRow names the row of the material's lookup texture the colours go to.
        /// </summary>
        public void SetColorLookup(Color32[] colors, int lookupRow)
        {
            _colorLookup = colors.ToArray();
        }

        /// <summary>
        /// Number of lookup entries the material reads.
        /// </summary>
        public void SetCount(int count)
        {
            _count = count;
        }

        /// <summary>
        /// What the layer holds at a cell; an unwritten cell is empty.
        /// </summary>
        public CellValue GetCellAt(HexIndex position)
        {
            CellValue value;
            return _cells.TryGetValue(position, out value) ? value : new CellValue();
        }

        /// <summary>
        /// True when the cell's group is highlighted, and, with a sub-highlight set, the cell is
        /// that member.
        /// </summary>
        public bool IsHighlightedAt(HexIndex position)
        {
            var cell = GetCellAt(position);
            if (!_highlighted.Contains(cell.HoverIndex)) return false;
            return _subHighlight == 0 || cell.SubHighlightIndex == _subHighlight;
        }

        /// <summary>
        /// The lookup colour of the cell, or null without a lookup, past the lookup count, or past
        /// its end.
        /// </summary>
        public Color32? LookupColorAt(HexIndex position)
        {
            if (_colorLookup == null) return null;
            var index = Mathf.RoundToInt(GetCellAt(position).ColorIndex);
            var count = _count > 0 ? Mathf.Min(_count, _colorLookup.Length) : _colorLookup.Length;
            if (index < 0 || index >= count) return null;
            return _colorLookup[index];
        }
    }
}
