/*
 * Base for star systems placed on the map. Subclasses supply the bodies, center, area, copy and
 * move logic, while this class picks starting and NPC locations out of the bodies and tests
 * placement against occupied hexes. A location counts as empty when ClaimManager reports no
 * claimants at its position. FitsOnMap only checks whether an area hex is already a key, so a hex
 * stored with a 0 value still blocks placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Commons.Managers;
using Starborne.Commons.Board;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Commons.Board.Galaxy {
    [BsonKnownTypes(typeof(SolarSystem), typeof(BinarySystem))]
    [BsonDiscriminator(RootClass = true)]
    public abstract class ASystem
    {
        public int ID { get; set; }
        public int TemplateId { get; set; }
        public int SectorId { get; set; }
        public SystemType Type { get; set; }

        public ASystem()
        {
            SectorId = -1;
        }

        public abstract string GetName();

        public abstract IEnumerable<ABody> GetBodies();

        public abstract HexIndex GetCenter();

        public abstract void Initialize();

        public abstract ASystem GetCopy();

        public IEnumerable<StartingLocation> GetStartingLocations()
        {
            return GetBodies().Where(b => b is StartingLocation).Cast<StartingLocation>();
        }

        public IEnumerable<StartingLocation> GetEmptyStartingLocations()
        {
            return GetStartingLocations().Where(sl => !ClaimManager.At(sl.Position).HasClaimants());
        }

        public IEnumerable<NpcLocation> GetNpcLocations()
        {
            // Keeps only NPC locations with Strength above 0, so a zero-strength location never
            // counts as empty in GetEmptyNpcLocations or FitsNpc.
            return GetBodies().Where(b => b is NpcLocation).Cast<NpcLocation>().Where(p => p.Strength > 0);
        }

        public IEnumerable<NpcLocation> GetEmptyNpcLocations()
        {
            return GetNpcLocations().Where(sl => !ClaimManager.At(sl.Position).HasClaimants());
        }

        public abstract void SetPosition(HexIndex position);

        public abstract void Rotate(int r);

        public abstract IEnumerable<HexIndex> GetArea();

        public abstract IEnumerable<HexIndex> GetPaddedArea(int padding);

        /// <summary>
        /// Each area hex is stamped with this system's ID, overwriting any earlier system there.
        /// Bodies go in with Dictionary.Add, which throws ArgumentException if that position
        /// already holds a body.
        /// </summary>
        public virtual void AddToMap(Dictionary<HexIndex, ABody> map, Dictionary<HexIndex, int> systemCache)
        {
            foreach(var h in GetArea())
            {
                systemCache[h] = ID;
            }
            foreach(var body in GetBodies())
            {
                map.Add(body.Position, body);
            }
        }

        /// <summary>
        /// Tests a placement without moving the system by shifting each area hex by the offset from
        /// the current center to position. For example, if position is one step east of the center,
        /// each area hex is checked one step east of where it sits now.
        /// </summary>
        public virtual bool FitsOnMap(HexIndex position, Dictionary<HexIndex, int> map)
        {
            var delta = position - GetCenter();
            return !GetArea().Any(h => map.ContainsKey(h + delta));
        }

        public virtual bool FitsOnMap(HexIndex position, HashSet<HexIndex> map)
        {
            var delta = position - GetCenter();
            return !GetArea().Any(h => map.Contains(h + delta));
        }

        /// <summary>
        /// Tests the current placement with no shift.
        /// </summary>
        public virtual bool FitsOnMap(Dictionary<HexIndex, int> map)
        {
            return !GetArea().Any(map.ContainsKey);
        }

        public virtual bool FitsOnMap(HashSet<HexIndex> map)
        {
            return !GetArea().Any(map.Contains);
        }

        public virtual ABody GetBody(HexIndex position)
        {
            return GetBodies().FirstOrDefault(b => b.Position == position);
        }

        public virtual bool FitsNpc()
        {
            var npcLocations = this.GetEmptyNpcLocations();
            var hasEmpty = npcLocations.Any();
            return hasEmpty;
        }
    }
}
