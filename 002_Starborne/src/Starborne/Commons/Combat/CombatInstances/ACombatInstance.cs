/*
 * Base for one battle at a hex: it keeps the attacker, defender and reinforcer ids, the live
 * CombatState, and snapshots taken before and after the fight. Start snapshots the state, runs
 * Process, which plays every phase in _phases once per round up to TotalRounds and records the
 * phases that ran per round, then snapshots again. Result decides the outcome first by XP totals
 * and then from what is left on the field. GetCopyFor can hand an attacker a stripped copy, and
 * subclasses supply round count, type, loot and header text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Prosper;
using Prosper.Commons.Entities.Messages;
using Starborne.Commons.Combat.CombatStates;
using Starborne.Commons.Combat.CombatStates.Deltas;
using Starborne.Commons.Combat.Phases;
using Starborne.Commons.Combat.Structures;
using Starborne.Commons.Combat.Units;
using Prosper.Entities;
using Starborne.GameRules.Units;
using Starborne.Commons.Events;

namespace Starborne.Commons.Combat.CombatInstances
{
    public abstract class ACombatInstance : IMongoEntity<int>
    {
        [BsonElement("id")]
        public int Id { get; set; }

        [BsonElement("ver")]
        public int Version { get; set; }

        [BsonElement("time")]
        public DateTime TimeCreated { get; private set; }

        [BsonElement("state")]
        public CombatState State { get; protected set; }

        [BsonElement("origState")]
        public CombatStateDelta OriginalState { get; protected set; }
        
        [BsonElement("finalState")]
        public CombatStateDelta FinalState { get; protected set; }
        
        [BsonElement("aXp")]
        public int TotalAttackerXp { get; set; }
        
        [BsonElement("dXp")]
        public int TotalDefenderXp { get; set; }

        /// <summary>
        /// Maps round number to the phases that actually ran that round; rounds where every phase
        /// was skipped get no entry. It is stored as an array of documents.
        /// </summary>
        [BsonElement("_history"), BsonDictionaryOptions(DictionaryRepresentation.ArrayOfDocuments)]
        protected Dictionary<int, List<ACombatPhase>> _combatHistory = new Dictionary<int, List<ACombatPhase>>();
        
        [BsonElement("aId")]
        protected short _attackerId;
        
        [BsonElement("aName")]
        protected string _attackerName;
        
        [BsonElement("dId")]
        protected short _defenderId;

        [BsonElement("dName")]
        protected string _defenderName;

        [BsonElement("_Ids")]
        protected short[] _reinforcerIds;

        [BsonElement("pos")]
        protected HexIndex _position;

        /// <summary>
        /// Not stored: only the subclasses' full constructors fill it, so an instance built with a
        /// parameterless constructor runs no phases.
        /// </summary>
        [BsonIgnore]
        protected List<CombatPhaseType> _phases = new List<CombatPhaseType>();

        [BsonElement("locName")]
        protected string _locationNamedLink;

        [BsonElement("rId")]
        public ObjectId ReportId;

        protected ACombatInstance()
        { }

        protected ACombatInstance(HexIndex position, CombatState state, short attackerId, short defenderId, short[] reinforcerIds)
        {
            // Local time, not StarTime.
            TimeCreated = DateTime.Now;

            // Battle state
            _position = position;
            State = state;

            _attackerId = attackerId;
            // Display names are captured here, so later changes to the players do not alter a
            // saved battle.
            _attackerName = PlayerManager.Number(attackerId).NamedLink("primary");
            _defenderId = defenderId;
            _defenderName = PlayerManager.Number(defenderId).NamedLink("primary");
            _reinforcerIds = reinforcerIds;
        }
        #region Meta/sets
        public HexIndex Position => _position;

        public Dictionary<int, List<ACombatPhase>> CombatHistory => _combatHistory;

        public short AttackingPlayerId => _attackerId;

        public short DefendingPlayerId => _defenderId;

        /// <summary>
        /// Reinforcer ids come first, then the attacker and the defender are appended.
        /// </summary>
        public List<short> ParticipatingPlayerIds => new List<short>(_reinforcerIds) { _attackerId, _defenderId };

        public Player AttackingPlayer => PlayerManager.Number(_attackerId);

        public Player DefendingPlayer => PlayerManager.Number(_defenderId);
        public string AttackerName => _attackerName;
        public string DefenderName => _defenderName;
        public Player[] ReinforcingPlayers => _reinforcerIds.Select(id => PlayerManager.Number(id)).ToArray();

        public List<CombatPhaseType> Phases => _phases;
        #endregion

        public abstract int TotalRounds { get; }

        public abstract CombatType Type { get; }

        /// <summary>
        /// Builds a new phase object on each call; any other phase type gives null.
        /// </summary>
        public ACombatPhase CreatePhase(CombatPhaseType type)
        {
            switch (type)
            {
                case CombatPhaseType.Suppression: return new SuppressionPhase();
                case CombatPhaseType.Engagement: return new EngagementPhase();
                case CombatPhaseType.Bombardment: return new BombardmentPhase();
            }
            return null;
        }

        public virtual CombatResultType Result
        {
            get
            {
                // More XP? Well, that's definitive
                if (TotalAttackerXp > TotalDefenderXp)
                    return CombatResultType.AttackerVictory;
                if (TotalDefenderXp > TotalAttackerXp)
                    return CombatResultType.DefenderVictory;

                bool defendingFleetsRemain = State.Defenders.Count > 0;
                // Bombers count only against a station structure, not an outpost.
                bool attackerHasBombardmentShips = State.AttackingBombers.Count > 0 && State.CombatStructure is StationCombatStructure;

                if (State.CombatStructure.IsDestroyed)
                    return CombatResultType.AttackerVictory;
                if (defendingFleetsRemain && attackerHasBombardmentShips)
                    return CombatResultType.Inconclusive;

                // No more defenders
                if (!defendingFleetsRemain)
                {
                    // We'll call it if they could bombard, or if it was a raid
                    if (attackerHasBombardmentShips || Type == CombatType.Raid)
                        return CombatResultType.AttackerVictory;
                }

                // Left with only a structure and no bombers - it's a draw
                return CombatResultType.Inconclusive;
            }
        }

        public double CostOfDestroyedAttackingUnits => GetCostOfDestroyedUnits(State.Attackers);
        public double CostOfDestroyedDefendingUnits => GetCostOfDestroyedUnits(State.Defenders);

        /// <summary>
        /// Sums, for each unit, CountDestroyed times its COST_MTL, COST_GAS and COST_CRS stats.
        /// Example: costs 10, 5 and 5 with 3 destroyed add 60.
        /// </summary>
        private double GetCostOfDestroyedUnits(IEnumerable<ACombatUnit> combatUnits)
        {
            var totalCost = 0.0;
            foreach (var unit in combatUnits)
            {
                var unitCost = 0.0;
                var definition = UnitRules.GetDefinition(unit.Type);
                unitCost += definition.Stats[Attrib.COST_MTL];
                unitCost += definition.Stats[Attrib.COST_GAS];
                unitCost += definition.Stats[Attrib.COST_CRS];

                var uutCost = unit.CountDestroyed * unitCost;
                totalCost += uutCost;
            }
            return totalCost;
        }

        public virtual ACombatInstance GetCopyFor(short playerId)
        {
            // Only the attacker, from round 3 on, with no attacker hit points left, gets a
            // stripped copy; every other caller gets this same object, not a copy.
            if (playerId == _attackerId && State.Round >= 3 && State.TotalAttackerHitPoints <= 0)
            {
                // Keeps the structure and attackers from the start, but an empty defender list.
                var state = new CombatStateDelta(OriginalState.CombatStructure, OriginalState.Attackers, new List<CombatUnitDelta>(), OriginalState.TotalAttackerHp, OriginalState.TotalDefenderHp);
                if (this is AssaultInstance)
                {
                    // Id, Version, FinalState, ReportId and TimeCreated are not copied and stay at
                    // defaults, the history starts empty, and _phases is empty because the
                    // parameterless constructor is used.
                    var instance = new AssaultInstance()
                    {
                        _attackerId = _attackerId,
                        _defenderId = _defenderId,
                        _attackerName = _attackerName,
                        _defenderName = _defenderName,
                        _position = _position,
                        _reinforcerIds = _reinforcerIds,
                        _combatHistory = new Dictionary<int, List<ACombatPhase>>(),
                        OriginalState = state,
                        TotalAttackerXp = TotalAttackerXp,
                        TotalDefenderXp = TotalDefenderXp,
                        State = State.GetRedactedStateForAttacker()
                    };
                    return instance;
                }
                else
                {
                    // Any instance that is not an AssaultInstance is copied as a RaidInstance.
                    var instance = new RaidInstance()
                    {
                        _attackerId = _attackerId,
                        _defenderId = _defenderId,
                        _attackerName = _attackerName,
                        _defenderName = _defenderName,
                        _position = _position,
                        _reinforcerIds = _reinforcerIds,
                        _combatHistory = new Dictionary<int, List<ACombatPhase>>(),
                        OriginalState = state,
                        TotalAttackerXp = TotalAttackerXp,
                        TotalDefenderXp = TotalDefenderXp,
                        State = State.GetRedactedStateForAttacker()
                    };
                    return instance;
                }
            }

            return this;
        }

        public void Start()
        {
            // The first snapshot must be taken before Process changes State, and the second after,
            // so the two show the battle's change.
            OriginalState = new CombatStateDelta(State);

            Process();
            
            FinalState = new CombatStateDelta(State);
        }

        protected virtual void Process()
        {
            // Rounds run from 0 to TotalRounds minus 1; with 3 rounds State.Round ends at 3, and
            // OnCombatCompleted runs once after the last.
            State.Round = 0;
            while (State.Round < TotalRounds)
            {
                ProcessPhases(State);
                State.Round++;
            }
            
            OnCombatCompleted();
        }

        /// <summary>
        /// Phases run in the order of _phases. Dictionary.Add throws on a duplicate key, so running
        /// the same round twice with a phase that is not skipped fails.
        /// </summary>
        public void ProcessPhases(CombatState state)
        {
            var phases = new List<ACombatPhase>();
            foreach (var phase in _phases)
            {
                var p = ProcessPhase(phase, state);
                if (p != null) phases.Add(p);
            }

            if (phases.Count > 0)
            {
                _combatHistory.Add(state.Round, phases);
            }
        }

        public ACombatPhase ProcessPhase(CombatPhaseType phaseType, CombatState state)
        {
            ACombatPhase phase = CreatePhase(phaseType);
            // The skip check looks at the instance's State rather than the state argument.
            if (phase.ShouldSkip(State))
                return null;

            // Hit point totals are refreshed before each phase so it starts from current numbers.
            state.UpdateTotalHitPoints();

            phase.Start(state);

            return phase;
        }

        protected virtual void OnCombatCompleted()
        { }

        public PlayerCombatRole GetPlayerRole(short playerId)
        {
            // Checked in order attacker, defender, reinforcer, so an id in more than one role gets
            // the first match; unknown ids get None.
            if (playerId == AttackingPlayerId)
                return PlayerCombatRole.Attacker;

            if  (playerId == DefendingPlayerId)
                return PlayerCombatRole.Defender;

            if (_reinforcerIds.Contains(playerId))
                return PlayerCombatRole.Reinforcer;

            return PlayerCombatRole.None;
        }

        public abstract void UpdateLoot();

        public abstract string GetStringHeaderFor(short playerId);
    }
}
