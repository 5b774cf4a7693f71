/*
 * Fixed copy of one combat unit's id, type, counts and damage totals, taken at construction; every
 * setter is private, so later changes to the unit are not reflected.
 */
using Prosper;
using Starborne.Commons.Combat.Structures;
using Starborne.Commons.Combat.Units;
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace Starborne.Commons.Combat.CombatStates.Deltas
{
    public class CombatUnitDelta : ICombatUnit
    {
        public int Id { get; private set; }
        public UnitType Type { get; private set; }

        public CombatUnitDelta(ACombatUnit unit)
        {
            Id = unit.Id;
            Type = unit.Type;
            CountRemaining = unit.CountRemaining;
            CountSuppressed = unit.CountSuppressed;
            CountActive = unit.CountActive;
            CountDestroyed = unit.CountDestroyed;
            TotalDamageReceived = unit.TotalDamageReceived;
            TotalSuppressionReceived = unit.TotalSuppressionReceived;
        }

        public int CountRemaining { get; private set; }

        public int CountSuppressed { get; private set; }

        public int CountActive { get; private set; }

        public int CountDestroyed { get; private set; }

        public double TotalDamageReceived { get; private set; }

        public double TotalSuppressionReceived { get; private set; }

        /// <summary>
        /// Also true when the count has dropped below zero.
        /// </summary>
        public bool IsDestroyed => CountRemaining <= 0;

        /// <summary>
        /// Units with an id of 0 or below do not count as fleets.
        /// </summary>
        public bool IsFleet => Id > 0;
    }
}
