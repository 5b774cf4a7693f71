/*
 * Keeps a CellPainter showing the cells harvested for the selected cell's station: the station's
 * own harvested cells plus those of each of its outposts that is a harvest structure, all with
 * color index 1. OnCellSelected does the painting after clearing the whole map. The claim, outpost
 * and station-building handlers each check whether a change touches the selected station and, if
 * so, re-run OnCellSelected on the current selection so the map is rebuilt from scratch.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Board;
using Prosper.Client.Handlers;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.UI;
using Starborne.Client.Handlers;
using UnityEngine;

namespace Assets.Code.Components.Renderers.CellColor
{
    public class HarvestStructurePainter : MonoBehaviour
    {
        /// <summary>
        /// Target painter; each refresh clears its whole map before repainting.
        /// </summary>
        public CellPainter CellPainter;

        // Showing
        private void OnEnable()
        {
            // These subscriptions are mirrored by the removals in OnDisable, so a disabled painter
            // stops receiving refresh events.
            CellSelector.CellSelected += OnCellSelected;
            StationHandler.StationBuildingsUpdated += OnStationBuildingsUpdated;
            OutpostHandler.Instance.OutpostsAdded += OnOutpostAddedOrRemoved;
            ClaimHandler.ClaimProviderChanged += OnClaimsChanged;
        }

        // Hiding
        private void OnDisable()
        {
            CellSelector.CellSelected -= OnCellSelected;
            StationHandler.StationBuildingsUpdated -= OnStationBuildingsUpdated;
            OutpostHandler.Instance.OutpostsAdded -= OnOutpostAddedOrRemoved;
            ClaimHandler.ClaimProviderChanged -= OnClaimsChanged;
        }

        private void OnClaimsChanged(IEnumerable<HexIndex> obj)
        {
            // With no station selected there is nothing painted to refresh, so claim changes are
            // ignored.
            if (CellSelector.SelectedCell.Station == null)
            {
                return;
            }

            // Each changed claim hex is expanded by GetSurroundingArea(3) and deduplicated. A
            // refresh is needed if one of these hexes is the selected cell itself, or is another
            // cell holding a harvest-structure outpost of the selected station.
            var newHexes = obj.SelectMany(h => h.GetSurroundingArea(3)).Distinct();
            var hasAffectedChange = newHexes.Any(h =>
                h != CellSelector.SelectedCell.Position && Cell.At(h).Outpost is IHarvestStructure && Cell.At(h).Outpost.Station == CellSelector.SelectedCell.Station || h == CellSelector.SelectedCell.Position);

            if (hasAffectedChange)
            {
                OnCellSelected(CellSelector.SelectedCell);
            }
        }

        private void OnOutpostAddedOrRemoved(Outpost[] outposts)
        {
            // A new outpost of the selected station may add harvested cells, so the whole
            // selection is repainted.
            if (outposts.Any(o => o.Station == CellSelector.SelectedCell.Station))
            {
                OnCellSelected(CellSelector.SelectedCell);
            }
        }

        private void OnStationBuildingsUpdated(Station station)
        {
            if (station == CellSelector.SelectedCell.Station)
            {
                // The station matched the selection's station, so station.Cell repaints the same
                // selection.
                OnCellSelected(station.Cell);
            }
        }

        private void OnCellSelected(Cell cell)
        {
            // Clearing first means a selected cell without a station leaves the map empty.
            Clear();

            var station = cell.Station;

            if (station == null)
            {
                return;
            }

            var stationHarvestedCells = station.GetHarvestedCells();
            foreach (var harvestedCell in stationHarvestedCells)
            {
                CellPainter.UpdateCellAt(harvestedCell.Position, colorIndex: 1);
            }

            // Only outposts implementing IHarvestStructure contribute; cells shared with the
            // station are painted again with the same index.
            foreach (var harvestStructure in station.Outposts.Where(o => o is IHarvestStructure).Cast<IHarvestStructure>())
            {
                var structureHarvestedCells = harvestStructure.GetHarvestedCells();
                foreach (var harvestedCell in structureHarvestedCells)
                {
                    CellPainter.UpdateCellAt(harvestedCell.Position, colorIndex: 1);
                }
            }
        }

        // Hide the highlighting
        private void Clear()
        {
            CellPainter.ClearMap();
        }
    }
}
