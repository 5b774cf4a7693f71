/*
 * Holds one process-wide Map in a static field and offers queries over its systems, sectors and
 * zones, most of them passed straight to that Map. SetMap must run before any query that uses the
 * map; until then GetMap returns null and the other calls throw NullReferenceException. Open
 * sectors and zones are those whose HasRoom returns true. GetFreeHexes goes from open sectors to
 * their free systems, then to those systems' starting locations, and returns the locations'
 * positions in shuffled order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Starborne.Commons.Board {
    public static class BoardManager
    {
        /// <summary>
        /// Seeded with a constant, so the shuffle keys drawn in GetFreeHexes come out in the same
        /// sequence each time the process starts; the one instance is shared by every call, so two
        /// calls in one run still get different orders.
        /// </summary>
        private static readonly Random Random = new Random(1234567890);

        private static Map _map = null;

        public static Map GetMap()
        {
            return _map;
        }

        /// <summary>
        /// Shuffles by sorting on a random key drawn for each element. The query is lazy, so each
        /// enumeration draws fresh keys and may give another order. The final Distinct runs after
        /// the shuffle and keeps the first copy of a repeated position.
        /// </summary>
        public static IEnumerable<HexIndex> GetFreeHexes()
        {
            return GetOpenSectors().SelectMany(sector => sector.GetFreeSystems()).Distinct()
                    .SelectMany(system => system.GetStartingLocations()).Distinct()
                    .Select(start => start.Position).OrderBy(x => Random.Next()).Distinct();
        }

        public static void SetMap(Map map)
        {
            _map = map;
        }

        public static ABody GetContent(HexIndex position)
        {
            return _map.GetContent(position);
        }

        public static int GetContentId(HexIndex position)
        {
            return _map.GetContentId(position);
        }

        public static ASystem GetSystem(HexIndex position)
        {
            return _map.GetSystem(position);
        }

        public static IEnumerable<ASystem> GetSystems()
        {
            return _map.GetSystems();
        }

        public static IEnumerable<ASystem> GetSectorSystems(int sectorId)
        {
            return _map.GetSectorSystems(sectorId);
        }

        public static IEnumerable<HexIndex> GetSectorArea(int sectorId)
        {
            return _map.GetSectorArea(sectorId);
        }

        public static IEnumerable<HexIndex> GetPaddedSectorArea(int sectorId, int padding)
        {
            return _map.GetPaddedSectorArea(sectorId, padding);
        }

        public static IEnumerable<StartingSector> GetSectors()
        {
            return _map.Sectors;
        }

        public static IEnumerable<StartingSector> GetOpenSectors()
        {
            return GetSectors().Where(s => s.HasRoom());
        }

        public static StartingSector GetSector(int sectorId)
        {
            return _map.GetSector(sectorId);
        }

        public static IEnumerable<StartingSector> GetSectorsInZone(int zoneId)
        {
            return _map.GetSectorsInZone(zoneId);
        }

        public static IEnumerable<StartingSector> GetOpenSectorsInZone(int zoneId)
        {
            return _map.GetSectorsInZone(zoneId).Where(s => s.HasRoom());
        }

        /// <summary>
        /// Picks the open sector with the lowest ZoneOrder in the zone, or null when no sector
        /// there has room.
        /// </summary>
        public static StartingSector GetNextSectorInZone(int zoneId)
        {
            return GetOpenSectorsInZone(zoneId).OrderBy(s => s.ZoneOrder).FirstOrDefault();
        }

        public static IEnumerable<StartingZone> GetOpenZones()
        {
            return _map.Zones.Where(z => z.HasRoom());
        }

        public static IEnumerable<StartingZone> GetZones()
        {
            return _map.Zones;
        }
    }
}
