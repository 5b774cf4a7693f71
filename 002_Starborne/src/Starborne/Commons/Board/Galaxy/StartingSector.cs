/*
 * A starting sector with an id, name, centroid and place in a zone, where ZoneId -1 with ZoneOrder
 * 0 means no zone. Its systems are not held here; they are looked up through BoardManager by
 * sector id. They are then narrowed to starting systems, and to those that still have an empty
 * starting location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Commons.Board.Galaxy {
    public class StartingSector {

        public StartingSector() {
            ZoneId = -1;
            ZoneOrder = 0;
        }

        public int ID { get; set; }
        public string Name { get; set; }

        public int ZoneId { get; set; }
        public int ZoneOrder { get; set; }

        public Prosper.HexIndex Centroid { get; set; }

        /// <summary>
        /// True when at least one starting system in the sector still has an empty starting
        /// location.
        /// </summary>
        public bool HasRoom() {
            return GetFreeSystems().Any();
        }

        public IEnumerable<ASystem> GetSystems() {
            return BoardManager.GetSectorSystems(ID);
        }

        public IEnumerable<ASystem> GetStartingSystems() {
            return GetSystems().Where(s => s.Type == SystemType.StartingSystem);
        }

        public IEnumerable<ASystem> GetFreeSystems() {
            return GetStartingSystems().Where(s => s.GetEmptyStartingLocations().Any());
        }

        public IEnumerable<StartingLocation> GetEmptyStartingLocations() {
            return GetStartingSystems().SelectMany(s => s.GetEmptyStartingLocations());
        }

        public void SetZone(int zoneId, int zoneOrder) {
            ZoneId = zoneId;
            ZoneOrder = zoneOrder;
        }

        /// <summary>
        /// Restores the same no-zone values the constructor sets.
        /// </summary>
        public void ClearZone() {
            ZoneId = -1;
            ZoneOrder = 0;
        }
    
    }
}
