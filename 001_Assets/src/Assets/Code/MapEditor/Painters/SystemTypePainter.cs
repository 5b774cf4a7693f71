/*
 * Colours system hexes by system type, and starting and NPC locations override the type colour the
 * same way as in the sector view. DisplayMap clears the grid and paints every hex of every system,
 * using the system's dictionary key as the hover value. UpdateMap recolours only the given hexes
 * and blanks those outside any system. Highlight passes the system ID straight through.
 */
using System.Collections.Generic;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using Starborne.Commons.Board.NPCs;

namespace Assets.Code.MapEditor.Painters
{
    public class SystemTypePainter : AMapEditorPainter
    {
        #region public API

        public override void DisplayMap(Map map)
        {
            ClearMap();
            foreach (var sys in map.Systems)
            {
                foreach (var hex in sys.Value.GetArea())
                {
                    ABody content = map.GetContent(hex);
                    float colorIndex = GetColorIndex(sys.Value.Type, content);

                    // The hover value is the key from map.Systems cast to short, so keys beyond
                    // the short range wrap.
                    _sectorPainter.UpdateCellAt(hex, (short)sys.Key, colorIndex);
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
                    float colorIndex = GetColorIndex(sys.Type, map.GetContent(hex));

                    // The hover value written here is 0 whatever the system is.
                    _sectorPainter.UpdateCellAt(hex, 0, colorIndex);
                }
                else
                {
                    _sectorPainter.UpdateCellAt(hex, 0, 0);
                }
            }
        }

        #endregion

        #region private

        private float GetColorIndex(SystemType type, ABody body)
        {
            float colorIndex = 0;

            // Starting, LowYield, HighYield and Anomaly map to their inspector indices.
            // StrategicPoint and any unlisted type give 0.
            switch (type)
            {
                case SystemType.Starting:
                    colorIndex = _startingSystemPainterIndex;
                    break;

                case SystemType.LowYield:
                    colorIndex = _lowYieldPainterIndex;
                    break;

                case SystemType.HighYield:
                    colorIndex = _highYieldPainterIndex;
                    break;

                case SystemType.Anomaly:
                    colorIndex = _anomalyYieldPainterIndex;
                    break;

                case SystemType.StrategicPoint:
                default:
                    colorIndex = 0;
                    break;
            }

            // Content takes precedence over the type colour: a starting location is checked first,
            // then an NPC location, where Dominator and Emperor strength use the special index.
            if (body != null)
            {
                var startingLocation = body as StartingLocation;
                var npcLocation = body as NpcLocation;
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
            // A null system leaves the current highlight unchanged, whereas the sector and zone
            // views pass 0.
            if (system != null)
                _sectorPainter.Highlight(system.ID);
        }

        #endregion
    }
}
