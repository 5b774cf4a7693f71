/*
 * On every pointer snap, clears its painter and highlights what the hovered cell's structure is
 * tied to. A harvest structure's harvested cells get color index 1. When the cell holds a station,
 * every outpost cell of that station gets index 2.
 */
using Prosper;
using Prosper.Board;
using Prosper.GamePieces.Structures;
using UnityEngine;

namespace Assets.Code.Components.Renderers.CellColor
{
    /// <summary>
    /// controls highlights for harvested resources of the hovered structure
    /// </summary>
    public class ResourceHighlightPainter : MonoBehaviour
    {


        #region UnityMessages

        protected void OnEnable()
        {
            MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent += HighlightCell;
        }

        // Hiding
        protected void OnDisable()
        {
            MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent -= HighlightCell;
        }
        #endregion


        public CellPainter CellPainter;

        private void HighlightCell(HexIndex hex)
        {
            var cell = Cell.At(hex);
            Clear();

            // Structures that are not harvest structures skip this step, but the station step
            // still runs.
            var harvestStructure = cell.Structure as IHarvestStructure;
            if (harvestStructure != null)
            {
                var harvestedCells = harvestStructure.GetHarvestedCells();
                foreach (var harvestedCell in harvestedCells)
                {
                    CellPainter.UpdateCellAt(harvestedCell.Position, colorIndex: 1);
                }
            }

            if (cell.HasStation)
            {
                // Outpost cells are painted after the harvested cells, so any overlap is drawn
                // with index 2 last.
                foreach (var outpost in cell.Station.Outposts)
                {
                    CellPainter.UpdateCellAt(outpost.Cell.Position, colorIndex: 2);
                }
            }
        }

        private void Clear()
        {
            CellPainter.ClearMap();
        }
    }
}
