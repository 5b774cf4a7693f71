/*
 * Holds the galaxy board: systems keyed by integer id, starting sectors and starting zones, all
 * stored in MongoDB. It also keeps two unserialized lookups, hex to body and hex to system id,
 * which Initialize rebuilds from the systems. Systems, sectors and zones each get a new id one
 * past the current highest, or 0 when there are none. Sector and zone membership live only as ids
 * on systems (SectorId) and sectors (ZoneId, ZoneOrder), so removals rewrite those ids. Strategic
 * hex bodies are cached in an array that is refreshed when a system carrying one is added or
 * removed.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Options;

namespace Starborne.Commons.Board.Galaxy {
    public class Map {

        /// <summary>
        /// Stored as an array of key/value arrays because BSON document keys must be strings and
        /// these keys are integers.
        /// </summary>
        [BsonElement("systems"), BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        public Dictionary<int, ASystem> Systems { get; set; }

        [BsonElement("sectors")]
        public List<StartingSector> Sectors { get; set; }

        [BsonElement("zones")]
        public List<StartingZone> Zones { get; set; }

        /// <summary>
        /// Filled through ASystem.AddToMap by Initialize and AddSystem. It is not stored, so
        /// Initialize must run after loading before hex lookups work.
        /// </summary>
        [BsonIgnore]
        public Dictionary<Prosper.HexIndex, ABody> LocationReference { get; set; }

        [BsonIgnore]
        public Dictionary<Prosper.HexIndex, int> SystemCache { get; set; }

        /// <summary>
        /// Null until GetStrategicHexes first fills it; ReGetStrategicHexes replaces it.
        /// </summary>
        private ABody[] _strategicHexes;

        public Map() {
            Systems = new Dictionary<int, ASystem>();
            LocationReference = new Dictionary<HexIndex, ABody>();
            SystemCache = new Dictionary<HexIndex, int>();
            Sectors = new List<StartingSector>();
            Zones = new List<StartingZone>();
        }

        public void Initialize() 
        {
            // Both lookups are cleared before every system re-registers, so hexes of systems no
            // longer in Systems leave no stale entries.
            LocationReference.Clear();
            SystemCache.Clear();
            foreach (ASystem system in Systems.Values) {
                system.Initialize();
                system.AddToMap(LocationReference, SystemCache);
            }
        }


        // System functions:
        public IEnumerable<ASystem> GetSystems()
        {
            return Systems.Values;
        }

        public ASystem GetSystem(int systemId)
        {
            if (Systems.ContainsKey(systemId)) {
                return Systems[systemId];
            }

            return null;
        }

        public ASystem GetSystem(HexIndex location)
        {
            // Resolves hex to system id and then id to system, giving null for a hex outside every
            // system.
            if (SystemCache.ContainsKey(location)) {
                return GetSystem(SystemCache[location]);
            }

            return null;
        }

        public void AddSystem(ASystem system)
        {
            // New ID is one past the current highest, e.g. keys {3, 7} give 8; the first is 0.
            system.ID = Systems.Keys.DefaultIfEmpty(-1).Max() + 1;
            // Any ID the system already carried has just been overwritten, so this key cannot
            // already be present.
            Systems.Add(system.ID, system);
            system.AddToMap(LocationReference, SystemCache);
            
            // The strategic cache is rebuilt only when the new system brings a strategic body,
            // since a rebuild scans every entry of LocationReference.
            if (system.GetBodies().Any(b => b.ContentType.IsStrategicHex)) {
                ReGetStrategicHexes();
            }
        }

        public void RemoveSystem(int systemId)
        {
            if (!Systems.ContainsKey(systemId)) {
                return;
            }

            ASystem system = Systems[systemId];
            Systems.Remove(systemId);
            // Each hex of the removed system's area is dropped from both lookups. The other
            // systems' entries are left as they are rather than rebuilt.
            foreach (HexIndex location in system.GetArea().ToList()) {
                if (SystemCache.ContainsKey(location)) {
                    SystemCache.Remove(location);
                }

                if (LocationReference.ContainsKey(location)) {
                    LocationReference.Remove(location);
                }
            }

            if (system.GetBodies().Any(b => b.ContentType.IsStrategicHex)) {
                ReGetStrategicHexes();
            }
        }

        
        

        public IEnumerable<ASystem> GetSectorSystems(int sectorId) {
            return GetSystems().Where(s => s.SectorId == sectorId);
        }

        /// <summary>
        /// Returns -1 for a hex outside any system, the same value RemoveSector writes on systems
        /// that lose their sector.
        /// </summary>
        public int GetSectorId(HexIndex location) {
            if (SystemCache.ContainsKey(location)) {
                return GetSystem(SystemCache[location]).SectorId;
            }

            return -1;
        }

        public IEnumerable<HexIndex> GetSectorArea(int sectorId)
        {
            // Distinct keeps a hex shared by several systems of the sector only once.
            return GetSectorSystems(sectorId).SelectMany(s => s.GetArea()).Distinct();
        }

        public IEnumerable<HexIndex> GetPaddedSectorArea(int sectorId, int padding) {
            return GetSectorSystems(sectorId).SelectMany(s => s.GetPaddedArea(padding)).Distinct();
        }

        public StartingSector GetSector(int sectorId) {
            return Sectors.FirstOrDefault(s => s.ID == sectorId);
        }
        
        /// <summary>
        /// With removeSystems, the sector's systems are deleted, then both lookups and the
        /// strategic cache are rebuilt from scratch. Without it, the systems stay and are detached
        /// by setting SectorId to -1.
        /// </summary>
        public void RemoveSector(int sectorId, bool removeSystems) {
            StartingSector sector = GetSector(sectorId);

            if (sector != null) {
                Sectors.Remove(sector);
                if (removeSystems) {
                    // ToList snapshots the query first, because removing from Systems while
                    // enumerating a query over its values would throw.
                    foreach (ASystem system in GetSectorSystems(sectorId).ToList()) {
                        Systems.Remove(system.ID);
                    }

                    Initialize();
                    ReGetStrategicHexes();
                }
                else {
                    foreach (ASystem system in GetSectorSystems(sectorId)) {
                        system.SectorId = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the lower id. For example, merging 5 and 2 moves sector 5's systems to 2, then
        /// removes sector 5 with removeSystems false; no systems are left in it to detach.
        /// </summary>
        public void MergeSectors(int a, int b) {

            if (GetSector(a) == null || GetSector(b) == null) {
                return;
            }

            int min = Math.Min(a, b);
            int max = Math.Max(a, b);

            foreach (ASystem system in GetSectorSystems(max)) {
                system.SectorId = min;
            }

            RemoveSector(max, false);
        }

        /// <summary>
        /// The new sector is centred on the system, belongs to no zone, and gains only this one
        /// system.
        /// </summary>
        public StartingSector MakeSector(ASystem system) {
            StartingSector sector = new StartingSector() {
                Centroid = system.GetCenter(),
                ID = Sectors.Select(s => s.ID).DefaultIfEmpty(-1).Max() + 1,
                ZoneId = -1,
                ZoneOrder = 0
            };
            
            Sectors.Add(sector);
            system.SectorId = sector.ID;
            
            return sector;
        }
        
        // Content functions:
        public int GetContentId(HexIndex location) {
            // Returns 0 for a hex with no body.
            if (LocationReference.ContainsKey(location)) {
                return LocationReference[location].ContentId;
            }

            return 0;
        }

        public ABody GetContent(HexIndex location) {
            if (LocationReference.ContainsKey(location)) {
                return LocationReference[location];
            }

            return null;
        }

        
        
        public StartingZone GetZone(int zoneId) {
            return Zones.FirstOrDefault(z => z.ID == zoneId);
        }

        /// <summary>
        /// Any ID the zone carried is overwritten with one past the highest zone id, or 0 for the
        /// first zone.
        /// </summary>
        public void AddZone(StartingZone zone) {
            if (Zones.Count > 0) {
                zone.ID = Zones.Max(z => z.ID) + 1;
            }
            else {
                zone.ID = 0;
            }
            
            Zones.Add(zone);
        }

        public bool RemoveZone(StartingZone zone) {

            // StartingZone does not override equality, so this matches the same instance only.
            if (!Zones.Contains(zone)) {
                return false;
            }

            // Each sector that GetSectors reports for the zone is reset to no zone before the zone
            // is removed.
            foreach (var sector in zone.GetSectors()) {
                sector.ClearZone();
            }
            
            return Zones.Remove(zone);
        }
        
        public IEnumerable<StartingSector> GetSectorsInZone(int zoneId) {
            return Sectors.Where(s => s.ZoneId == zoneId);
        }

        public ABody[] GetStrategicHexes() {
            if (_strategicHexes == null) {
                _strategicHexes = ReGetStrategicHexes();
            }
            return _strategicHexes;
        }

        /// <summary>
        /// Only bodies registered in LocationReference are found. The result is stored in the cache
        /// as well as returned.
        /// </summary>
        public ABody[] ReGetStrategicHexes()
        {
            return _strategicHexes = LocationReference.Values.Where(body => body.ContentType.IsStrategicHex).ToArray();
        }
    }
}
