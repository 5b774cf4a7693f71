/*
 * Colours each system hex by the zone of its sector and marks each zone's centre hex with the NPC
 * location index and a hover value of zone ID plus one. A cache of the last painted centre per
 * zone lets UpdateMap restore the cell that a centre has moved away from. ClearMap empties the
 * cache, and DisplayMap calls ClearMap first so the cache matches what is drawn.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Painters
{
    public class ZonePainter : AMapEditorPainter
    {
        /// <summary>
        /// Maps each zone ID to the centre hex last painted for that zone.
        /// </summary>
        private Dictionary<int, HexIndex> _zoneCenterCache = new Dictionary<int, HexIndex>();

        #region public API

        public override void ClearMap()
        {
            base.ClearMap();
            _zoneCenterCache.Clear();
        }

        public override void DisplayMap(Map map)
        {
            ClearMap();

            foreach (var zone in map.Zones)
            {
                float colorIndex = GetColorIndex(zone.ID);

                // Each sector area in the zone gets the zone colour. The centre is painted
                // afterwards so the area pass does not overwrite it.
                foreach (var sector in map.GetSectorsInZone(zone.ID))
                {
                    Paint(colorIndex, 0, map.GetSectorArea(sector.ID).ToArray());
                }

                _zoneCenterCache[zone.ID] = zone.Center;
                Paint(_npcLocationPainterIndex, (short)(zone.ID + 1), zone.Center);
            }
        }

        public override void UpdateMap(Map map, IEnumerable<HexIndex> area)
        {
            foreach (var hex in area)
            {
                ASystem sys = map.GetSystem(hex);

                if (sys != null)
                {
                    float colorIndex = 0;

                    var sector = map.GetSector(sys.SectorId);
                    if (sector != null)
                        colorIndex = GetColorIndex(sector.ZoneId);

                    _sectorPainter.UpdateCellAt(hex, 0, colorIndex);
                }
                else
                {
                    _sectorPainter.UpdateCellAt(hex, 0, 0);
                }
            }

            // Every zone centre is repainted after the area pass, because that pass writes zone
            // colour and hover 0 over any centre it includes.
            foreach (var zone in map.Zones)
            {
                // If a zone's centre has moved, the old centre hex gets back the colour of its
                // system's zone, or 0 if it has no system or sector.
                if (_zoneCenterCache.ContainsKey(zone.ID) && _zoneCenterCache[zone.ID] != zone.Center)
                {
                    float colorIndex = 0;
                    var sys = map.GetSystem(_zoneCenterCache[zone.ID]);
                    if (sys != null)
                    {
                        var sector = map.GetSector(sys.SectorId);
                        if (sector != null)
                        {
                            colorIndex = GetColorIndex(sector.ZoneId);
                        }
                    }

                    _sectorPainter.UpdateCellAt(_zoneCenterCache[zone.ID], 0, colorIndex);
                }

                Paint(_npcLocationPainterIndex, (short)(zone.ID + 1), zone.Center);
                _zoneCenterCache[zone.ID] = zone.Center;
            }
        }


        /// <summary>
        /// Uses the same formula as the sector view, keyed by zone: zone 3 gives 3 % 20 + 1.03 =
        /// 4.03, and negative IDs give 0.
        /// </summary>
        private float GetColorIndex(int zoneId)
        {
            float colorIndex = 0;

            if (zoneId > -1)
            {
                float colorGroup = zoneId / 100f + 1;
                colorIndex = zoneId % 20 + colorGroup;
            }

            return colorIndex;
        }

        #endregion

        #region private

        public override void Highlight(ASystem system, Map map)
        {
            // The highlight index is the zone ID plus one, matching the hover value on zone
            // centres.
            int index = 0;
            if (system != null)
            {
                var sector = map.GetSector(system.SectorId);
                if (sector != null)
                {
                    index = sector.ZoneId + 1;
                }
            }

            _sectorPainter.Highlight(index);
        }

        #endregion
    }
}
