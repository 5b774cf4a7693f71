/*
 * Adds loot to battles against a structure: after combat a subclass calls these methods to fill
 * ResourcesLooted and CacheLooted from the StationCombatStructure in State. Both do nothing when
 * the structure is not a station.
 */
using MongoDB.Bson;
using Starborne.Commons.Entities.Caches;
using Prosper;
using System.Linq;
using Starborne.Commons.Combat.CombatStates;
using Starborne.Commons.Combat.Structures;
using Starborne.Commons.Combat.Units;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Commons.Entities.Messages;
using Starborne.Commons.Events;

namespace Starborne.Commons.Combat.CombatInstances
{
    public abstract class AStructureCombatInstance : ACombatInstance
    {
        protected AStructureCombatInstance()
        { }

        protected AStructureCombatInstance(HexIndex position, CombatState state, short attackerId, short defenderId, short[] reinforcerIds) 
            : base(position, state, attackerId, defenderId, reinforcerIds)
        { }

        [BsonElement("loot")]
        public DynamicResource ResourcesLooted { get; protected set; }

        [BsonElement("cache")]
        public ACache CacheLooted { get; protected set; }

        public void UpdateLootedCache()
        {
            var station = State.CombatStructure as StationCombatStructure;
            // The cache goes to the attacker only on AttackerVictory with at least one defender,
            // every one of them destroyed; with no defenders at all nothing is looted.
            if (station != null && Result == CombatResultType.AttackerVictory && State.Defenders.Any())
            {
                var allDestroyed = State.Defenders.All(u => u.IsDestroyed);
                if (allDestroyed)
                {
                    CacheLooted = station.CacheLoot;
                }
            }
        }

        public void UpdateLootedResources()
        {
            var station = State.CombatStructure as StationCombatStructure;
            if (station != null)
            {
                DynamicResource res = station.ResourcesNotHidden;
                // Deuterium is zeroed before capping, so it is never part of the loot.
                res.Deuterium = 0;

                // The station's visible resources are capped by the attackers' combined cargo
                // through GetForCargoCapacity.
                var cargoCaps = State.Attackers.Sum(x => x.Cargo);

                DynamicResource proc = res.GetForCargoCapacity(cargoCaps);
                ResourcesLooted = proc;
            }
        }
    }

    
}
