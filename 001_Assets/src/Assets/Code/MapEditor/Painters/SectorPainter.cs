/*
 * Colours every system hex by its sector, except that hexes holding a starting location or an NPC
 * location get fixed inspector indices. DisplayMap clears the grid and then repaints all systems.
 * UpdateMap recomputes only the given hexes and blanks those outside any system. Highlight picks a
 * sector using the same ID-plus-one numbering that is written to the cells as hover values.
 */
using System.Collections.Generic;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using Starborne.Commons.Board.NPCs;
using UnityEngine;

namespace Assets.Code.MapEditor.Painters
{
    public class SectorPainter : AMapEditorPainter
    {
        #region public API

        public override void DisplayMap(Map map)
        {
            ClearMap();

            foreach (var sys in map.Systems)
            {
                // The hover value is the sector ID plus one, so sector 0 becomes 1 and 0 is left
                // for systems whose sector is not found.
                short hoverIndex = 0;
                var sector = map.GetSector(sys.Value.SectorId);
                if (sector != null)
                    hoverIndex = (short)(sector.ID + 1);

                foreach (var hex in sys.Value.GetArea())
                {
                    ABody content = map.GetContent(hex);
                    float colorIndex = GetColorIndex(sys.Value.SectorId, sys.Value.Type, content);

                    _sectorPainter.UpdateCellAt(hex, hoverIndex, colorIndex);
                }
            }
        }

        public override void UpdateMap(Map map, IEnumerable<HexIndex> area)
        {
            foreach (var hex in area)
            {
                ASystem sys = map.GetSystem(hex);

                if (sys != null)
                {
                    short hoverIndex = 0;
                    var sector = map.GetSector(sys.SectorId);
                    if (sector != null)
                        hoverIndex = (short)(sector.ID + 1);

                    float colorIndex = GetColorIndex(sys.SectorId, sys.Type, map.GetContent(hex));

                    _sectorPainter.UpdateCellAt(hex, hoverIndex, colorIndex);
                }
                else
                {
                    // A hex with no system is reset to colour 0 and hover 0.
                    _sectorPainter.UpdateCellAt(hex, 0, 0);
                }
            }
        }

        #endregion

        #region private

        /// <summary>
        /// The colour comes from sectorId. For sector 23, colorGroup is 23 / 100 + 1 = 1.23 and the
        /// index is 23 % 20 + 1.23 = 4.23. A negative sectorId leaves 0. Content on the hex then
        /// takes precedence over this sector colour.
        /// </summary>
        private float GetColorIndex(int sectorId, SystemType type, ABody body)
        {
            float colorIndex = 0;

            if (sectorId > -1)
            {
                float colorGroup = sectorId / 100f + 1;
                colorIndex = sectorId % 20 + colorGroup;
            }

            if (body != null)
            {
                var startingLocation = body as StartingLocation;
                var npcLocation = body as NpcLocation;
                // A starting location is checked before an NPC location. Dominator and Emperor
                // strength NPCs get their own index and other NPCs share one. Any other body keeps
                // the sector colour.
                if (startingLocation != null)
                {
                    return _startingLocationPainterIndex;
                }
                else if (npcLocation != null)
                {
                    if (npcLocation.Strength == NPCStrength.Dominator || npcLocation.Strength == NPCStrength.Emperor)
                        return _specialNpcLocationPainterIndex;
                    else
                        return _npcLocationPainterIndex;
                }
            }
            return colorIndex;
        }

        public override void Highlight(ASystem system, Map map)
        {
            // Uses the same ID-plus-one numbering as the cell hover values, and 0 when there is no
            // system or its sector is missing.
            int index = 0;
            if (system != null)
            {
                var sector = map.GetSector(system.SectorId);
                if (sector != null)
                {
                    index = sector.ID + 1;
                }
            }

            _sectorPainter.Highlight(index);
        }

        #endregion
    }
}
