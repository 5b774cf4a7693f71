/*
 * Keeps the globally selected map cell in the static CellSelector, which raises CellSelected or
 * CellDeselected when it changes, while CellSelectionHandler turns map clicks and station
 * shortcuts into selection changes. The handler mirrors the selection in _selected through those
 * events. Every change it makes deselects first and then selects, so listeners see a clear before
 * each new cell.
 */
using System;
using System.Linq;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;

namespace Prosper.UI
{
    public static class CellSelector
    {
        public static Cell SelectedCell { get; private set; }


        public static event Action<Cell> CellSelected;
        public static event Action CellDeselected;

        public static void DeselectCell()
        {
            SelectedCell = default(Cell);
            if (CellDeselected != null)
            {
                CellDeselected();
            }

        }

        public static void SelectCell(Cell c)
        {
            SelectedCell = c;

            if (CellSelected != null)
                CellSelected(SelectedCell);
        }

    }

    public class CellSelectionHandler : SingletonMonoBehaviour<CellSelectionHandler>
    {

        private Cell _selected;
        protected void Awake()
        {
            OnClearSelection();
            CellSelector.CellSelected += OnCellSelected;
            CellSelector.CellDeselected += OnClearSelection;
        }

        public void OnMapLeftClicked(HexIndex pos)
        {
            Cell newCell = Cell.At(pos);

            //already selected
            if (newCell == _selected)
                return;

            // A left click does not move the selection away from a cell whose structure belongs to
            // the current player.
            if (_selected.Structure != null && _selected.Structure.Owner == Player.Me)
                return;


            CellSelector.DeselectCell();
            CellSelector.SelectCell(newCell);
        }

        public void OnMapDoubleClicked(HexIndex pos)
        {
            // Unlike a left click, a double click moves the camera to any cell with a structure
            // even when that cell is already selected, and an owned structure does not block it.
            Cell newCell = Cell.At(pos);

            //focus locked
            if (newCell.HasStructure)
                RtsCamera.Instance.LookAt = _XHexIndex.ToVector3(pos);

            //already selected
            if (newCell == _selected)
                return;


            CellSelector.DeselectCell();
            CellSelector.SelectCell(newCell);

        }

        // 0 is capital
        public void SelectStation(int index)
        {
            // Stations are ordered with the capital first (key 0) and the rest by Id: a capital
            // with Id 7 and stations 3 and 5 give capital, 3, 5, so index 1 selects station 3. An
            // index past the end is ignored.
            var empire = PlayerManager.Me.Empire;
            if (empire == null)
                return;

            if (index >= empire.Stations.Count())
                return;

            var stationList = empire.Stations.OrderBy(x => x.IsCapital ? 0 : x.Id).ToList();
            CellSelector.DeselectCell();
            CellSelector.SelectCell(stationList[index].Cell);

        }

        void OnCellSelected(Cell c)
        {
            _selected = c;
        }

        void OnClearSelection()
        {
            _selected = default(Cell);
        }

        public void ForceDeselect()
        {
            CellSelector.DeselectCell();
        }
    }
}
