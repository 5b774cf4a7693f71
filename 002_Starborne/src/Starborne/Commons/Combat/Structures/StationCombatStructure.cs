using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Entities.Stations;
using Starborne.Commons.Entities.Caches;

namespace Starborne.Commons.Combat.Structures
{
    /// <summary>
    /// A station in battle: its buildings, which bombardment and bombers damage, the resources an
    /// attacker can see and loot, and the cards that are lost with it.
    /// </summary>
    public class StationCombatStructure : ACombatStructure
    {
        private static readonly Random _random = new Random();

        [BsonElement("_b")] private List<CombatBuilding> _buildings = new List<CombatBuilding>();

        [BsonElement("_ind")] private bool _indestructible;

        /// <summary>
        /// The live station, while the battle runs; a copy or a loaded battle has none, and its
        /// buildings can take no more damage.
        /// </summary>
        [BsonIgnore] private Station _station;

        [BsonElement("_res")] public DynamicResource ResourcesNotHidden { get; private set; }

        [BsonElement("_cards")] public int[] AttachedCardIds { get; private set; }

        /// <summary>
        /// The cache an attacker takes when it wipes out every defender; none unless the one who
        /// sets up the battle gives one.
        /// </summary>
        [BsonElement("_cache")] public ACache CacheLoot { get; set; }

        private StationCombatStructure()
        { }

        public StationCombatStructure(Station station)
            : base(station.Owner.Id, station.Name)
        {
            _station = station;
            _indestructible = station.Indestructible;
            ResourcesNotHidden = station.VisibleResources;
            AttachedCardIds = station.AttachedCardsBySlot.Values.Select(card => card.CardId).ToArray();
            _buildings = station.BuildingHandler.GetBuildings().Select(building => new CombatBuilding(building)).ToList();
        }

        /// <summary>
        /// A snapshot: the buildings are copied, so later damage to the original does not show in
        /// the copy.
        /// </summary>
        public StationCombatStructure(StationCombatStructure other)
            : base(other)
        {
            _buildings = other._buildings.Select(building => new CombatBuilding(building)).ToList();
            _indestructible = other._indestructible;
            ResourcesNotHidden = other.ResourcesNotHidden;
            AttachedCardIds = other.AttachedCardIds;
            CacheLoot = other.CacheLoot;
        }

        public override CombatLocationType LocationType => CombatLocationType.Station;

        public IEnumerable<CombatBuilding> Buildings => _buildings;

        /// <summary>
        /// Buildings that took any damage in the battle, destroyed ones included.
        /// </summary>
        public List<CombatBuilding> DamagedBuildings => _buildings.Where(building => building.DamageReceived > 0).ToList();

        /// <summary>
        /// A station is destroyed once every one of its buildings is; an indestructible station or
        /// one without buildings never is.
        /// </summary>
        public override bool IsDestroyed => !_indestructible && _buildings.Any() && _buildings.All(building => building.IsDestroyed);

        /// <summary>
        /// One standing building, picked at random; none once all are destroyed.
        /// </summary>
        public override int[] GetRandomBomberTargets()
        {
            var standing = Enumerable.Range(0, _buildings.Count).Where(i => !_buildings[i].IsDestroyed).ToArray();
            if (standing.Length == 0) { return new int[0]; }

            lock (_random)
            {
                return new[] { standing[_random.Next(standing.Length)] };
            }
        }

        /// <summary>
        /// Bombardment is shared by the standing buildings by their remaining hit points.
        /// </summary>
        public void DealBombardmentDamage(double damage)
        {
            if (damage <= 0 || _station == null) { return; }

            var standing = _buildings.Where(building => !building.IsDestroyed).ToList();
            var totalHitPoints = standing.Sum(building => building.RemainingHitPoints);
            if (totalHitPoints <= 0) { return; }

            foreach (var building in standing)
            {
                building.DealDamage(damage * building.RemainingHitPoints / totalHitPoints, _station);
            }
        }

        /// <summary>
        /// Bombs are split evenly over the targeted buildings still standing; indexes out of range
        /// are left out.
        /// </summary>
        public void DealBombingDamage(int[] buildingIndexes, double damage)
        {
            if (damage <= 0 || _station == null || buildingIndexes == null) { return; }

            var targets = buildingIndexes
                .Where(i => i >= 0 && i < _buildings.Count)
                .Select(i => _buildings[i])
                .Where(building => !building.IsDestroyed)
                .ToList();

            foreach (var building in targets)
            {
                building.DealDamage(damage / targets.Count, _station);
            }
        }
    }
}
