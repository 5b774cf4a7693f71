/*
 * Per-entity statistics counters stored in MongoDB under short element names: a base profile plus
 * station and building variants that add their own counters. The Add methods raise counters and
 * set the Updated flag, which HasUpdates reads and clears, so callers can tell whether anything
 * changed since their last check. Update merges another profile by keeping the larger of each pair
 * of values, and it never touches Updated.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Players.Profile {
    public class EntityProfile {
        /// <summary>
        /// BsonIgnoreIfDefault leaves a counter out of the stored document while it is zero.
        /// </summary>
        [BsonElement("c"), BsonIgnoreIfDefault]
        public int Constructed { get; set; }
        [BsonElement("hl"), BsonIgnoreIfDefault]
        public byte HighestLevel { get; set; }
        [BsonElement("d"), BsonIgnoreIfDefault]
        public int Destroyed { get; set; }
        [BsonElement("l"), BsonIgnoreIfDefault]
        public int Lost { get; set; }

        /// <summary>
        /// Kept only in memory. It marks changes made through the Add methods and
        /// TrySetHighestLevel since HasUpdates last ran.
        /// </summary>
        [BsonIgnore]
        public bool Updated { get; set; }

        public void AddConstructed(int n = 1) {
            // Zero or negative counts are ignored and leave Updated unchanged. Every Add method in
            // these profiles uses the same guard.
            if (n > 0) {
                Constructed += n;
                Updated = true;
            }
        }

        public void TrySetHighestLevel(int level) {
            // Only raises the stored level. With HighestLevel 3, a call with 5 stores 5 and sets
            // Updated, while a call with 2 does nothing.
            if (HighestLevel < level) {
                HighestLevel = (byte)level;
                Updated = true;
            }
        }

        public void AddDestroyed(int n = 1) {
            if (n > 0) {
                Destroyed += n;
                Updated = true;
            }
        }

        public void AddLost(int n = 1) {
            if (n > 0) {
                Lost += n;
                Updated = true;
            }
        }

        /// <summary>
        /// Merges field by field, keeping the maximum, so applying the same or an older profile
        /// changes nothing. A local Destroyed of 3 becomes 5 when the other holds 5, and stays 3
        /// when the other holds 2.
        /// </summary>
        public virtual void Update(EntityProfile other) {
            if (Constructed < other.Constructed) {
                Constructed = other.Constructed;
            }
            if (HighestLevel < other.HighestLevel) {
                HighestLevel = other.HighestLevel;
            }
            if (Destroyed < other.Destroyed) {
                Destroyed = other.Destroyed;
            }
            if (Lost < other.Lost) {
                Lost = other.Lost;
            }
        }

        public bool HasUpdates() {
            // Read-and-clear: a second call returns false until another change sets the flag
            // again.
            bool len = Updated;
            Updated = false;
            return len;
        }
    }

    /// <summary>
    /// Station counters on top of the base ones, merged the same way.
    /// </summary>
    public class StationProfile : EntityProfile {
        [BsonElement("ug"), BsonIgnoreIfDefault]
        public short Upgraded { get; set; }
        [BsonElement("to"), BsonIgnoreIfDefault]
        public short TakenOver { get; set; }
        [BsonElement("at"), BsonIgnoreIfDefault]
        public int Attacked { get; set; }
        [BsonElement("bo"), BsonIgnoreIfDefault]
        public int Bombed { get; set; }
        [BsonElement("df"), BsonIgnoreIfDefault]
        public int Defended { get; set; }

        public void AddUpgraded(int n = 1) {
            if (n > 0) {
                Upgraded += (short)n;
                Updated = true;
            }
        }

        public void AddTakenOver(int n = 1) {
            if (n > 0) {
                TakenOver += (short)n;
                Updated = true;
            }
        }

        public void AddAttacked(int n = 1) {
            if (n > 0) {
                Attacked += n;
                Updated = true;
            }
        }

        public void AddBombed(int n = 1) {
            if (n > 0){
                Bombed += n;
                Updated = true;
            }
        }

        public void AddDefended(int n = 1) {
            if (n > 0) {
                Defended += n;
                Updated = true;
            }
        }

        public override void Update(EntityProfile other) {
            // A profile of another kind is ignored entirely, base counters included, because
            // base.Update runs only inside this check.
            StationProfile station = other as StationProfile;
            if (station != null) {
                base.Update(other);

                if (Upgraded < station.Upgraded) {
                    Upgraded = station.Upgraded;
                }
                if (TakenOver < station.TakenOver) {
                    TakenOver = station.TakenOver;
                }
                if (Attacked < station.Attacked) {
                    Attacked = station.Attacked;
                }
                if (Bombed < station.Bombed) {
                    Bombed = station.Bombed;
                }
                if (Defended < station.Defended) {
                    Defended = station.Defended;
                }
            }
        }
    }

    /// <summary>
    /// Profile for one building type. Type has no BsonIgnoreIfDefault, so it is written even when
    /// zero.
    /// </summary>
    public class BuildingProfile : EntityProfile {
        [BsonElement("_t")]
        public int Type { get; set; }

        [BsonElement("ug"), BsonIgnoreIfDefault]
        public short Upgraded { get; set; }
        [BsonElement("dg"), BsonIgnoreIfDefault]
        public short Downgraded { get; set; }
        [BsonElement("rc"), BsonIgnoreIfDefault]
        public short Recycled { get; set; }

        public void AddUpgraded(int n = 1) {
            if (n > 0) {
                Upgraded += (short) n;
                Updated = true;
            }
        }

        public void AddDowngraded(int n = 1) {
            if (n > 0) {
                Downgraded += (short)n;
                Updated = true;
            }
        }

        public void AddRecycled(int n = 1) {
            if (n > 0) {
                Recycled += (short) n;
                Updated = true;
            }
        }

        public override void Update(EntityProfile other) {
            BuildingProfile building = other as BuildingProfile;
            // Merges only a building profile of the same Type. Otherwise nothing changes, not even
            // the shared base counters.
            if (building != null && building.Type == Type) {
                base.Update(other);

                if (Upgraded < building.Upgraded) {
                    Upgraded = building.Upgraded;
                }
                if (Downgraded < building.Downgraded) {
                    Downgraded = building.Downgraded;
                }
                if (Recycled < building.Recycled) {
                    Recycled = building.Recycled;
                }
            }
        }
    }
}
