using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures.Buildings;
using Starborne.GameRules.Structures;

namespace Starborne.Commons.Combat.Structures
{
    /// <summary>
    /// One building of a station in battle: its level before the battle, the damage it took and
    /// the level that damage leaves it at.
    /// </summary>
    public class CombatBuilding
    {
        [BsonElement("_tId")] public int TypeId { get; private set; }
        [BsonElement("_ol")] public int OriginalLevel { get; private set; }
        [BsonElement("_cl")] public int CurrentLevel { get; private set; }
        [BsonElement("_hp")] public double HitPoints { get; private set; }
        [BsonElement("_dmg")] public double DamageReceived { get; private set; }

        private CombatBuilding()
        { }

        public CombatBuilding(Building building)
        {
            TypeId = building.TypeId;
            OriginalLevel = building.Level;
            CurrentLevel = building.Level;
            HitPoints = building.HitPoints;
        }

        public CombatBuilding(CombatBuilding other)
        {
            TypeId = other.TypeId;
            OriginalLevel = other.OriginalLevel;
            CurrentLevel = other.CurrentLevel;
            HitPoints = other.HitPoints;
            DamageReceived = other.DamageReceived;
        }

        public BuildingDefinition Type => BuildingRules.GetDefinition(TypeId);

        public double RemainingHitPoints => DamageReceived >= HitPoints ? 0 : HitPoints - DamageReceived;

        public bool IsDestroyed => CurrentLevel <= 0;

        /// <summary>
        /// The level left is the one whose hit point band holds the remaining hit points, worked
        /// out from the building as it stood on the station before the battle.
        /// </summary>
        public void DealDamage(double damage, Station station)
        {
            if (damage <= 0 || IsDestroyed) { return; }

            DamageReceived += damage;
            CurrentLevel = new Building(station, TypeId, OriginalLevel).GetLevelByHitPoints(RemainingHitPoints);
        }
    }
}
