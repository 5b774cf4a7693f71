/*
 * Holds one combat's structure, its attacker and defender unit lists, and the modifiers both sides
 * use. Hit point totals are summed afresh from each unit's current hit points on every read. The
 * defender total also counts the original hit points of an outpost structure.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Starborne.Commons.Combat.Structures;
using Starborne.Commons.Combat.Units;

namespace Starborne.Commons.Combat.CombatStates
{
    public abstract class ACombatState
    {
        [BsonElement("_struct")] public ACombatStructure CombatStructure;
        [BsonElement("_att")] public List<ACombatUnit> Attackers = new List<ACombatUnit>();
        [BsonElement("_def")] public List<ACombatUnit> Defenders = new List<ACombatUnit>();

        public double AttackModifier { get; set; }
        public double DefenseModifier { get; set; }

        public double AttackerHitPointModifier { get; protected set; }
        public double DefenderHitPointModifier { get; protected set; }

        public double ComputedTotalAttackerHitPoints =>
            Attackers.Sum(attacker => attacker.CurrentHitPoints);

        public double ComputedTotalDefenderHitPoints
        {
            get
            {
                double totalDefenderHp = (int)Defenders.Sum(defender => defender.CurrentHitPoints);

                // The cast assumes that a structure whose LocationType is Outpost is an
                // OutpostCombatStructure; any other type there throws InvalidCastException.
                if (CombatStructure.LocationType == CombatLocationType.Outpost)
                {
                    var outpostStructure = (OutpostCombatStructure)CombatStructure;
                    totalDefenderHp += outpostStructure.OriginalHitPoints;
                }
                return totalDefenderHp;
            }
        }
    }
}
