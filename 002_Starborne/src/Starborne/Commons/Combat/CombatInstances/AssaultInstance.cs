/*
 * Full attack on a structure: each of the CombatRules.AssaultTotalRounds rounds runs suppression,
 * engagement and bombardment, loot is limited to the station cache, and the header text shown to a
 * player combines the outcome with the player's role and what happened to the structure.
 */
using System.Linq;
using System.Text;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Commons.Entities.Messages;
using Starborne.Commons.Combat.CombatStates;
using Starborne.Commons.Combat.Phases;
using Starborne.Commons.Combat.Structures;
using Starborne.Commons.Combat.Units;
using Starborne.GameRules.Units;
using Starborne.Commons.Events;

namespace Starborne.Commons.Combat.CombatInstances
{
    public class AssaultInstance : AStructureCombatInstance
    {
        public override int TotalRounds => CombatRules.AssaultTotalRounds;
        public override CombatType Type => CombatType.Assault;
        public AssaultInstance()
        { }

        public AssaultInstance(HexIndex position, CombatState state, short attackerId, short defenderId, short[] reinforcerIds)
            : base(position, state, attackerId, defenderId, reinforcerIds)
        {
            // This order is the order the phases run within each round.
            _phases.Add(CombatPhaseType.Suppression);
            _phases.Add(CombatPhaseType.Engagement);
            _phases.Add(CombatPhaseType.Bombardment);
        }

        public override void UpdateLoot()
        {
            // Assault loot covers only the cache, not resources.
            UpdateLootedCache();
        }

        public override ACombatInstance GetCopyFor(short playerId)
        {
            return base.GetCopyFor(playerId);
        }

        public override string GetStringHeaderFor(short playerId)
        {
            var structureName = State.CombatStructure.Name;

            var result = "";
            var loot = "";

            // Any role but Attacker, reinforcers and non-participants included, gets the
            // defender's wording.
            var role = GetPlayerRole(playerId);
            if (Result == CombatResultType.AttackerVictory)
            {
                if (role == PlayerCombatRole.Attacker)
                    result = "Victory";
                else
                    result = "Defeat";
            }
            else if (Result == CombatResultType.DefenderVictory)
            {
                if (role == PlayerCombatRole.Attacker)
                    result = "Defeat";
                else
                    result = "Victory";
            }
            else
            {
                result = "Inconclusive";
            }
            
            // Structure outcomes replace the win or loss text. Example: an intact station with 2
            // destroyed buildings shows the attacker and defender "Assault : 2 buildings
            // destroyed", while a reinforcer keeps "Victory" or "Defeat".
            if (State.CombatStructure is StationCombatStructure station)
            {
                var numDestroyedBuildings = station.DamagedBuildings.Count(b => b.IsDestroyed);
                if (station.IsDestroyed)
                {
                    if (role == PlayerCombatRole.Attacker)
                        result = "Target destroyed";
                    else
                        result = "Station destroyed";
                }
                else
                {
                    if (numDestroyedBuildings > 0)
                    {
                        if (role == PlayerCombatRole.Attacker || role == PlayerCombatRole.Defender)
                        {
                            result = $"{numDestroyedBuildings} buildings destroyed";
                        }
                    }
                }
            }
            else if (State.CombatStructure is OutpostCombatStructure outpost)
            {
                if (outpost.WasDisabled)
                {
                    if (role == PlayerCombatRole.Attacker)
                        result = "Target disabled";
                    else
                        result = "Outpost disabled";
                }
            }

            var sb = new StringBuilder();
            sb.Append(ResourcesLooted.ToDisplayString());
            if (loot.Length > 0) sb.Append(", " + loot);
            if (CacheLooted != null) sb.Append(", cache");

            // The result is just the type and result text, such as "Assault : Target disabled".
            return $"{Type} : {result}";
        }
    }
}
