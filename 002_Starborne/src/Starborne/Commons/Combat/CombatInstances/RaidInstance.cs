/*
 * Shorter fight for loot: each of the CombatRules.RaidTotalRounds rounds runs suppression and
 * engagement only, with no bombardment, and loot covers both the station's resources and its
 * cache. The header text tells apart a plain defeat from a total defeat by how many units the
 * losing side still has.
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
    public class RaidInstance : AStructureCombatInstance
    {
        public override int TotalRounds => CombatRules.RaidTotalRounds;

        public override CombatType Type => CombatType.Raid;
        public RaidInstance()
        { }

        public RaidInstance(HexIndex position, CombatState state, short attackerId, short defenderId, short[] reinforcerIds) 
            : base(position, state, attackerId, defenderId, reinforcerIds)
        {
            // Without bombardment, the structure is only damaged if the phases that are run do so.
            _phases.Add(CombatPhaseType.Suppression);
            _phases.Add(CombatPhaseType.Engagement);
        }

        public override void UpdateLoot()
        {
            // Resources are worked out before the cache; each step checks on its own for a station
            // structure.
            UpdateLootedResources();
            UpdateLootedCache();
        }

        public override string GetStringHeaderFor(short playerId)
        {
            var structureName = State.CombatStructure.Name;

            var result = "";
            var loot = "";

            var role = GetPlayerRole(playerId);
            if (Result == CombatResultType.AttackerVictory)
            {
                // Example: the attacker wins and the defenders' CountRemaining sums to 0, so every
                // non-attacker sees "Raid : Total defeat".
                if (role == PlayerCombatRole.Attacker)
                    result = "Victory";
                else if (this.State.Defenders.Sum(u => u.CountRemaining) > 0)
                    result = "Defeat";
                else
                    result = "Total defeat";
            }
            else if (Result == CombatResultType.DefenderVictory)
            {
                // The same split for the attacker on a defender win: units left means "Defeat",
                // none means "Total defeat".
                if (role == PlayerCombatRole.Attacker)
                {
                    if (State.Attackers.Sum(u => u.CountRemaining) > 0)
                        result = "Defeat";
                    else
                        result = "Total defeat";
                }
                else
                    result = "Victory";
            }
            else
            {
                result = "Inconclusive";
            }

            var sb = new StringBuilder();
            sb.Append(ResourcesLooted.ToDisplayString());
            if (loot.Length > 0) sb.Append(", " + loot);
            if (CacheLooted != null) sb.Append(", cache");

            return $"{Type} : {result}{loot}";
        }
    }
}
