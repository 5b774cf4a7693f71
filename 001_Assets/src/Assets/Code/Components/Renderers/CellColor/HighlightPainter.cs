/*
 * Repaints hover highlights each time the board pointer snaps to a new hex. HighlightAreas clears
 * the previous result, then paints the hovered station's influence area, the hovered outpost's
 * radius and the union of probe radii. It does this through Display, which routes each area to the
 * standard painter, the exploration painter or both. Display also records which painters it
 * touched, so Clear only wipes those. When ShowFocus is on, a third painter also marks one
 * player's owned territory and station cells.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Board;
using Starborne.Commons.Entities.Detection;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using UnityEngine;

namespace Assets.Code.Components.Renderers.CellColor
{
    /// <summary>
    /// Highlights the area of the tile that the mouse is currently over, when it is over a tile
    /// </summary>
    public class HighlightPainter : MonoBehaviour
    {
        /// <summary>
        /// Chooses which painter Display writes to; Both writes the same color into the standard
        /// and exploration painters.
        /// </summary>
        private enum Mode
        {
            Standard,
            Exploration,
            Both
        }

        public CellPainter StandardModePainter;
        public CellPainter ExplorationModePainter;
        public CellPainter FocusPainter;

        public bool ShowFocus = true;

        #region Unity Messages

        // Showing
        protected void OnEnable()
        {
            MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent += HighlightAreas;
        }

        // Hiding
        protected void OnDisable()
        {
            MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent -= HighlightAreas;
        }

        #endregion

        /// <summary>
        /// Set by Display and reset by Clear, so a mode painter is only cleared when something was
        /// drawn into it; FocusPainter has no flag and is cleared on every hover.
        /// </summary>
        private bool _isHighlightingStandard, _isHighlightingExploration;

        private void HighlightAreas(HexIndex hex)
        {
            var cell = Cell.At(hex);
            // Clearing before drawing keeps only the current hex's highlights on screen.
            Clear();

            // Station influence
            if (cell.HasStation)
            {
                var influenceArea = cell.Station.InfluenceArea;
                Display(influenceArea, HighlightType.Station);
            }

            // Outpost influence
            var outpost = cell.Outpost;
            if (outpost != null)
            {
                // The area is centred on the hovered cell and uses the outpost's own radius.
                var area = cell.Position.GetArea(outpost.Radius);

                switch (outpost.Type)
                {
                    case StructureType.Station:
                        Display(area, HighlightType.Station);
                        break;
                    // Domes and force fields get no area highlight.
                    case StructureType.Dome:
                    case StructureType.ForceField:
                        //no-op
                        break;
                    default:
                        // Other outposts show only in standard mode, so the exploration painter is
                        // left untouched for them.
                        Display(area, HighlightType.Outpost, Mode.Standard);
                        break;
                }
            }

            // Probe area
            if (cell.HasProbe)
            {
                // Several probes on one cell are merged into one area; Distinct keeps each hex
                // once where probe areas overlap.
                var area = cell.Probes.SelectMany(p => cell.Position.GetArea(p.Radius)).Distinct();
                Display(area, HighlightType.Probe, Mode.Exploration);
            }

            if (ShowFocus)
            {
                IEnumerable<HexIndex> ownedArea = null;
                IEnumerable<HexIndex> stations = null;

                // If the cell has a non-NPC owner, focus on that owner
                if (cell.HasOwner && !cell.Owner.IsNpc)
                {
                    ownedArea = cell.Owner.OwnedArea;
                    stations = cell.Owner.Stations.Select(s => s.Cell.Position);
                }
                // Otherwise focus on our own player, unless we are admin
                else if (Player.Me != Player.None && !Player.Me.IsAdmin)
                {
                    ownedArea = Player.Me.OwnedArea;
                    stations = Player.Me.Stations.Select(s => s.Cell.Position);
                }

                // Owned territory
                if (ownedArea != null)
                {
                    foreach (var hexIndex in ownedArea)
                    {
                        FocusPainter.UpdateCellAt(hexIndex, colorIndex: 1);
                    }
                }

                // Stations
                if (stations != null)
                {
                    // Station cells are painted with index 2 after the territory loop, so they are
                    // drawn last.
                    foreach (var hexIndex in stations)
                    {
                        FocusPainter.UpdateCellAt(hexIndex, colorIndex: 2);
                    }
                }
            }
        }

        private void Clear()
        {
            if (_isHighlightingStandard)
            {
                StandardModePainter.ClearMap();
                _isHighlightingStandard = false;
            }

            if (_isHighlightingExploration)
            {
                ExplorationModePainter.ClearMap();
                _isHighlightingExploration = false;
            }

            FocusPainter.ClearMap();
        }

        private void Display(IEnumerable<HexIndex> area, HighlightType type, Mode mode = Mode.Both)
        {
            foreach (var position in area)
            {
                if (mode == Mode.Both || mode == Mode.Standard)
                {
                    // The numeric value of HighlightType is used directly as the palette index.
                    StandardModePainter.UpdateCellAt(position, colorIndex: (int) type);
                }

                if (mode == Mode.Both || mode == Mode.Exploration)
                {
                    ExplorationModePainter.UpdateCellAt(position, colorIndex: (int) type);
                }
            }

            // Flags are set per mode rather than per painted hex, so even an empty area marks the
            // painter for clearing.
            if (mode == Mode.Both || mode == Mode.Standard)
            {
                _isHighlightingStandard = true;
            }

            if (mode == Mode.Both || mode == Mode.Exploration)
            {
                _isHighlightingExploration = true;
            }
        }
    }
}
