/*
 * Marks every station and outpost cell in a CellPainter with a value equal to the owning station's
 * id plus one, using separate color indices for stations and outposts. Add and remove events from
 * the outpost and station handlers all go through OnStructuresChanged. It defers ChangeStructures
 * by 0.01 seconds using DOTween, and the deferred call reads the board to decide whether to paint
 * or clear each position. Selecting a cell highlights the selected structure's station value, so
 * the station and all its outposts light up together.
 */
using System.Linq;
using DG.Tweening;
using Prosper;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.UI;
using Starborne.Client.Handlers;
using UnityEngine;

namespace Assets.Code.Components.Renderers.CellColor
{
    public class StructurePainter : MonoBehaviour
    {
        public CellPainter Painter;
        /// <summary>
        /// Color indices passed to UpdateCellAt; the shifted station id is passed separately as the
        /// value that Highlight matches.
        /// </summary>
        public int StationColorIndex  = 1;
        public int OutpostColorIndex  = 2;

        protected void OnEnable()
        {
            OutpostHandler.Instance.OutpostsAdded += OnStructuresChanged;
            OutpostHandler.Instance.OutpostsRemoved += OnStructuresChanged;

            StationHandler.StationsAdded += OnStructuresChanged;
            StationHandler.StationsRemoved += OnStructuresChanged;

            CellSelector.CellSelected += OnCellSelected;
            CellSelector.CellDeselected += OnCellDeselected;
        }

        protected void OnDisable()
        {
            OutpostHandler.Instance.OutpostsAdded -= OnStructuresChanged;
            OutpostHandler.Instance.OutpostsRemoved -= OnStructuresChanged;

            StationHandler.StationsAdded -= OnStructuresChanged;
            StationHandler.StationsRemoved -= OnStructuresChanged;

            CellSelector.CellSelected -= OnCellSelected;
            CellSelector.CellDeselected -= OnCellDeselected;
        }

        private void OnInitComplete()
        {
            PaintStructures();
        }

        void PaintStructures()
        {
            OnStructuresChanged(StationHandler.Instance.GetAll().ToArray());
            OnStructuresChanged(OutpostHandler.Instance.GetAll().ToArray());
        }

        private void OnCellDeselected()
        {
            // Structure values are written as Id + 1, so value 0 stands for no structure here.
            Painter.Highlight(new [] { 0 });
        }

        private void OnCellSelected(Prosper.Board.Cell cell)
        {
            var currentStructure = cell.Structure;
            var currentStation = currentStructure as Station;
            if (currentStation != null)
            {
                Painter.Highlight(new [] { currentStation.Id + 1});
                return;
            }

            var currentOutpost = currentStructure as Outpost;
            if (currentOutpost != null)
            {
                // An outpost highlights its station's value: a station with Id 4 and its outposts
                // with StationId 4 all carry 5.
                Painter.Highlight(new [] { currentOutpost.StationId + 1});
                return;
            }

            Painter.Highlight(new [] { 0 });
        }

        private void OnStructuresChanged(params IStructure[] structures)
        {
            // The structures are captured now, but the board is only read when the delayed
            // callback runs.
            DOVirtual.DelayedCall(0.01f, () =>
            {
                ChangeStructures(structures);
            });
        }

        private void ChangeStructures(params IStructure[] structures)
        {
            foreach (var structure in structures)
            {
                // set the color
                if (Prosper.Board.Cell.At(structure.Position).HasStructure)
                {
                    var station = structure as Station;
                    if (station != null)
                    {
                        // Id + 1 is narrowed to short for UpdateCellAt.
                        Painter.UpdateCellAt(station.Position, (short)(station.Id + 1), StationColorIndex);
                        continue;
                    }
                    var outpost = structure as Outpost;
                    if (outpost != null)
                    {
                        Painter.UpdateCellAt(outpost.Position, (short)(outpost.StationId + 1), OutpostColorIndex);
                        continue;
                    }
                }
                else
                {
                    // clear the color
                    Painter.UpdateCellAt(structure.Position, colorIndex: 0);
                }
            }
        }
    }
}
