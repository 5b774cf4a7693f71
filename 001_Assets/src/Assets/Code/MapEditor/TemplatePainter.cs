/*
 * Paints hex cells in two modes through two CellPainters, with only one of them active at a time.
 * DisplayTemplate previews a single template: it generates a system from it and codes each hex by
 * what sits there. DisplayMap repaints every system of a map by sector, zone and content, and
 * UpdateMap repaints only the given hexes. GetColorIndex provides the shared color rule for both
 * map paths.
 */
using Assets.Code.MapEditor.Templates;
using Assets.Code.Components.Renderers.CellColor;
using JetBrains.Annotations;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using System.Linq;
using Starborne.Commons.Board.NPCs;

namespace Assets.Code.MapEditor
{
    public class TemplatePainter : MonoBehaviour
    {
        [SerializeField, UsedImplicitly]
        private CellPainter _templatePainter;
        [SerializeField, UsedImplicitly]
        private CellPainter _sectorPainter;
        /// <summary>
        /// The color indices below are set in the inspector; GetColorIndex returns them for
        /// unsectored systems by type and for starting and NPC locations.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private float _startingSystemPainterIndex;
        [SerializeField, UsedImplicitly]
        private float _lowYieldPainterIndex;
        [SerializeField, UsedImplicitly]
        private float _highYieldPainterIndex;
        [SerializeField, UsedImplicitly]
        private float _anomalyYieldPainterIndex;
        [SerializeField, UsedImplicitly]
        private float _startingLocationPainterIndex;
        [SerializeField, UsedImplicitly]
        private float _npcLocationPainterIndex;
        [SerializeField, UsedImplicitly]
        private float _specialNpcLocationPainterIndex;

        /// <summary>
        /// Both painters start empty and hidden; each Display method later turns on the painter it
        /// uses.
        /// </summary>
        private void Awake()
        {
            _templatePainter.ClearMap();
            _sectorPainter.ClearMap();
            _templatePainter.gameObject.SetActive(false);
            _sectorPainter.gameObject.SetActive(false);
        }

        public void ClearMap()
        {
            _templatePainter.ClearMap();
            _sectorPainter.ClearMap();
        }
        public void DisplayTemplate(ASystemTemplate template)
        {
            var system = template.Generate();
            var bodies = template.GetBodies();
            // Every hex of the generated system starts at code 1, and the loop below raises the
            // codes of the hexes that hold bodies.
            var area = system.GetArea().ToDictionary(h => h, h => 1);
            _sectorPainter.gameObject.SetActive(false);
            _templatePainter.gameObject.SetActive(true);
            _templatePainter.ClearMap();

            foreach (var body in bodies)
            {
                // A hex that is already above 1 was set by an earlier body, so a hex holding
                // several bodies gets code 5. For example, a starting location marks a hex 3, and
                // a second body on that hex turns it to 5.
                if (area.ContainsKey(body.Position) && area[body.Position] > 1)
                {
                    area[body.Position] = 5;
                }
                else
                {
                    // Codes for a single body are 3 for a starting location, 6 for a heroic or
                    // legendary NPC, 4 for any other NPC, 2 for a body with content and 1
                    // otherwise. A body outside the area adds its hex as a new entry.
                    var starting = body as StartingLocation;
                    var npc = body as NpcLocation;
                    if (starting != null)
                    {
                        area[body.Position] = 3;
                    }
                    else if (npc != null)
                    {
                        if (npc.Strength == NPCStrength.Heroic || npc.Strength == NPCStrength.Legendary)
                        {
                            area[body.Position] = 6;
                        }
                        else
                        {
                            area[body.Position] = 4;
                        }
                    }
                    else if (body.ContentId > 0)
                        area[body.Position] = 2;
                    else
                    {
                        area[body.Position] = 1;
                    }
                }
            }
            foreach (var hex in area)
            {
                // Each cell is drawn with 255 in the first channel and the body code in the
                // second.
                _templatePainter.UpdateCellAt(hex.Key, 255, hex.Value, 0);
            }
        }
        
        public void DisplayMap(global::Starborne.Commons.Board.Galaxy.Map map)
        {
            _sectorPainter.gameObject.SetActive(true);
            _templatePainter.gameObject.SetActive(false);
            _sectorPainter.ClearMap();
            foreach (var system in map.Systems)
            {
                short zoneId = 0;
                var sector = map.GetSector(system.Value.SectorId);
                if (sector != null)
                    zoneId = (short) (sector.ZoneId + 1);
                var area = system.Value.GetArea();

                foreach (var position in area)
                {
                    var content = map.GetContent(position);

                    var index = GetColorIndex(system.Value.SectorId, system.Value.Type, content);
                    _sectorPainter.UpdateCellAt(position, zoneId, index, 0);
                }
            }
        }
        public void UpdateMap(global::Starborne.Commons.Board.Galaxy.Map map, System.Collections.Generic.IEnumerable<HexIndex> area)
        {
            foreach (var position in area)
            {
                var system = map.GetSystem(position);
                if (system != null)
                {
                    short zoneId = 0;
                    var sector = map.GetSector(system.SectorId);
                    if (sector != null)
                        zoneId = (short)(sector.ZoneId + 1);
                    var index = GetColorIndex(system.SectorId, system.Type, map.GetContent(position));
                    _sectorPainter.UpdateCellAt(position, zoneId, index, 0);
                }
                else
                {
                    // Hexes that belong to no system are reset to zeros so that stale colors are
                    // removed.
                    _sectorPainter.UpdateCellAt(position, 0, 0, 0);
                }
            }
        }
        private float GetColorIndex(int sectorId, SystemType type, ABody body)
        {
            float index = 0;
            // Sectored systems get a color from their id, spread over 20 bands with an offset of
            // id/100 plus one. For example, sector 25 gives 25 % 20 = 5 plus 1.25, which is 6.25,
            // and sector 0 gives 1.
            if (sectorId > -1)
            {
                var zoneIndex = sectorId / 100f + 1;
                index = sectorId % 20 + zoneIndex;
            }
            else
            {
                // Systems without a sector (id -1 or lower) are colored by type; any type not
                // listed falls back to 0.
                switch (type)
                {
                    case SystemType.Start: index = _startingSystemPainterIndex; break;
                    case SystemType.Neutral: index = _lowYieldPainterIndex; break;
                    case SystemType.Resource: index = _highYieldPainterIndex; break;
                    case SystemType.AnomalyX: index = _anomalyYieldPainterIndex; break;
                    default: index = 0; break;
                }
            }
            // A starting or NPC location on the hex overrides the system color, so those hexes
            // look the same in every sector.
            if (body != null)
            {
                if (body is StartingLocation)
                    return _startingLocationPainterIndex;
                var npc = body as NpcLocation;
                if (npc != null)
                {
                    if (npc.Strength == NPCStrength.Heroic || npc.Strength == NPCStrength.Legendary)
                        return _specialNpcLocationPainterIndex;
                    else
                        return _npcLocationPainterIndex;
                }
            }
            return index;
        }
        public void Highlight(int highlightIndex)
        {
            // Highlights only the one index that is passed in.
            _sectorPainter.Highlight(new[] { highlightIndex });
        }
    }
}
