using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Prosper;
using Starborne.Commons.Combat.CombatStates;
using Starborne.Commons.Combat.CombatStates.Deltas;
using Starborne.Commons.Combat.Units;

namespace Starborne.Commons.Combat.Phases
{
    /// <summary>
    /// One phase of a combat round. Start keeps a snapshot of the battle before and after the
    /// phase, and the firepower each side brought to it, for the combat report.
    /// </summary>
    [BsonKnownTypes(typeof(SuppressionPhase), typeof(EngagementPhase), typeof(BombardmentPhase))]
    public abstract class ACombatPhase
    {
        [BsonElement("_begin")] public CombatStateDelta Beginning { get; protected set; }

        [BsonElement("_result")] public CombatStateDelta Result { get; protected set; }

        [BsonElement("_aAttr"), BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        public Dictionary<Attrib, double> AttackerAttributes { get; protected set; } = new Dictionary<Attrib, double>();

        [BsonElement("_dAttr"), BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        public Dictionary<Attrib, double> DefenderAttributes { get; protected set; } = new Dictionary<Attrib, double>();

        [BsonIgnore]
        public abstract CombatPhaseType Type { get; }

        /// <summary>
        /// Nothing is fought once either side has no hit points left.
        /// </summary>
        public virtual bool ShouldSkip(CombatState state)
        {
            return state.ComputedTotalAttackerHitPoints <= 0 || state.ComputedTotalDefenderHitPoints <= 0;
        }

        /// <summary>
        /// The end snapshot is taken after the hit point totals are brought up to date, so it
        /// shows the damage of this phase.
        /// </summary>
        public void Start(CombatState state)
        {
            Beginning = new CombatStateDelta(state);

            Process(state);

            state.UpdateTotalHitPoints();
            Result = new CombatStateDelta(state);
        }

        protected abstract void Process(CombatState state);

        /// <summary>
        /// Ships that are neither destroyed nor suppressed; shields are counted against each of
        /// them.
        /// </summary>
        protected static int CountActive(IEnumerable<ACombatUnit> units)
        {
            return units.Sum(unit => unit.CountActive);
        }
    }
}
