/*
 * Snapshot of a combat state that can be stored: the two hit point totals, a CombatUnitDelta for
 * each attacker and defender, and a copy of the structure. ACombatInstance takes one before and
 * one after a battle, and builds a trimmed one for an attacker's copy.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Commons.Combat.CombatStates;
using Starborne.Commons.Combat.Structures;
using Starborne.Commons.Combat.Units;
using LocationType = Starborne.Commons.Combat.Structures.CombatLocationType;

namespace Starborne.Commons.Combat.CombatStates.Deltas
{
    public class CombatStateDelta
    {
        [BsonElement("_attHp")]
        public double TotalAttackerHp;
        
        [BsonElement("_defHp")]
        public double TotalDefenderHp;

        [BsonElement("_struct")]
        public ACombatStructure CombatStructure;
        
        [BsonElement("_att")]
        public List<CombatUnitDelta> Attackers = new List<CombatUnitDelta>();
        
        [BsonElement("_def")]
        public List<CombatUnitDelta> Defenders = new List<CombatUnitDelta>();

        public CombatStateDelta(CombatState newState)
        {
            TotalAttackerHp = newState.TotalAttackerHitPoints;
            TotalDefenderHp = newState.TotalDefenderHitPoints;

            foreach (var unit in newState.Attackers)
            {
                var unitDelta = new CombatUnitDelta(unit);
                Attackers.Add(unitDelta);
            }
            foreach (var unit in newState.Defenders)
            {
                var unitDelta = new CombatUnitDelta(unit);
                Defenders.Add(unitDelta);
            }

            // The structure is copied through the copy constructor for its type; any location
            // other than Station must be an OutpostCombatStructure or the cast throws.
            if (newState.CombatStructure.LocationType == LocationType.Station)
            {
                CombatStructure = new StationCombatStructure((StationCombatStructure)newState.CombatStructure);
            }
            else
            {
                CombatStructure = new OutpostCombatStructure((OutpostCombatStructure)newState.CombatStructure);
            }
        }

        public CombatStateDelta(ACombatStructure combatStructure, List<CombatUnitDelta> attackers, List<CombatUnitDelta> defenders, double totalAttackerHp, double totalDefenderHp)
        {
            TotalAttackerHp = totalAttackerHp;
            TotalDefenderHp = totalDefenderHp;
            CombatStructure = combatStructure;
            // The lists are kept as given, not copied, so later changes to them show up in this
            // snapshot.
            Attackers = attackers;
            Defenders = defenders;
        }
    }
}
