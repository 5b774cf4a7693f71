using System;
using System.Collections.Generic;
using System.Linq;

using MongoDB.Bson.Serialization.Attributes;

using Prosper.Attributes;
using Prosper.Attributes.Cards;

using Starborne.Commons;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Entities.GameEvents;

namespace Prosper.GameEvents
{
    /// <summary>
    /// This class outlines a Fleet event -- a collection of fleets that appear at a Star System without any warning (besides
    /// from specific technology and/or capabilities) and typically offer a small opportunity and a small risk. The rarer
    /// the fleet, the larger the advantage when defeated and the larger the threat if left undefeated.
    /// </summary>
    public class FleetEvent : AOwnedTimedGameEvent
    {
        /// <summary>
        /// Level -1 marks an event made with only its ID and owner. Level-based members index the
        /// difficulty table with Level - 1, so they should not be used on such an event.
        /// </summary>
        public FleetEvent(int gameEventId, short ownerId) : base(gameEventId,ownerId,-1) { }
        public FleetEvent(int gameEventId, string name, ACache cache, short ownerId, int eventPool, int level)
            : base(gameEventId, ownerId, level)
        {
            _name = name;
            _groupIndex = eventPool;
            Cache = cache;
            
        }
        #region

        /// <summary>
        /// Indicates whether or not this GameEvent had its pending time modified.
        /// </summary>
        [BsonElement("isMod")]
        public bool HadPendingTimeModified { get; set; }

        /// <summary>
        /// Indicates the amount of time removed from pending.
        /// </summary>
        [BsonElement("debt")]
        public double ModifiedPendingTimeMinutes { get; set; }

        /// <summary>
        /// The cache that's awarded if the FleetEvent is played through.
        /// </summary>
        [BsonElement("reward")]
        public ACache Cache { get; set; }

        [BsonElement("n")]
        string _name;

        [BsonElement("eventPoolIndex")]
        int _groupIndex;

        [BsonElement("state")]
        GameEventState _state;

        [BsonElement("activateTime")]
        public DateTime ActivateTime { get; set; }

        /// <summary>
        /// Will the event go from pending to active without the use of the skipPending method?
        /// </summary>
        [BsonElement("skipPending")]
        public bool SkipPending { get; set; }

        /// <summary>
        /// Gets a value indicating whether this fleet event has expired.
        /// </summary>
        /// <value><c>true</c> if expired; otherwise, <c>false</c>.</value>
        public bool Expired
        {
            // The event counts as expired once the current star time reaches ActivateTime.
            get { return StarTime.Now >= ActivateTime; }
        }

        #region team formation
        public int GroupIndex
        {
            get { return _groupIndex; }
        }

        #endregion
        #endregion
        #region Virtual

        [BsonIgnore]
        public string OneLiner
        {
            get { return Name + " detected."; }
        }

        public override GameEventType Type
        {
            get { return GameEventType.FleetEvent; }
        }

        public override string LocalizeId
        {
            get { return "ge_fleetevent"; }
        }

        public override int Prestige
        {
            // Prestige is the same as the event level.
            get { return Level; }
        }

        public override string Name
        {
            get { return _name; }
        }

        #endregion

        #region implemented abstract members of GameEvent

        public override GameEventState GetState()
        {
            return _state;
        }

        public void SetState(GameEventState newState)
        {
            _state = newState;
        }

        public override bool FulfillsRequirements(IGameEventPerformer prerequisite)
        {
            return (prerequisite != null &&
                    FulfillsUnitRequirements(prerequisite) &&
                    FulfillsStatRequirements(prerequisite));
        }

     
        /// <summary>
        /// Gets the required number of escorts.
        /// </summary>
        /// <returns>The required escort number.</returns>
        /// <param name="performer">Performer.</param>
        public override int GetRequiredEscortNumber(IGameEventPerformer performer)
        {
            var escortNumber = Level + performer.EscortModifier;

            // A negative escort modifier can lower the number, but never below zero.
            return escortNumber < 0 ? 0 : escortNumber;
        }

        /// <summary>
        /// Gets the required attributes.
        /// </summary>
        /// <returns>The required attributes.</returns>
        public override IEnumerable<Attrib> GetRequiredAttributes()
        {
            return new[]
            {
                Attrib.UNIT_OFFENSE_FIREPOWER,
                Attrib.UNIT_DEFENSIVE_FIREPOWER
            };
        }

        /// <summary>
        /// Gets the required unit roles.
        /// </summary>
        /// <value>The required unit roles.</value>
        public override UnitRole[] RequiredUnitRoles
        {
            get
            {
                return new[]
                {
                    UnitRole.OffenseFleets,
                    UnitRole.DefenseFleets
                };
            }
        }

        public override bool FulfillsStatRequirements(IGameEventPerformer performer)
        {
            if (performer == null)
                return false;

            // The performer passes only when its formation firepower meets or exceeds the
            // recommended total, so the ratio must be at least 1.
            return GetStatResult(performer) >= 1d;
        }

        public override double GetStatValue(Formation formation)
        {
            return formation.OffenseFirepower + formation.DefenseFirepower;
        }

        public double GetStatResult(IGameEventPerformer performer)
        {
            var recommended = GetRecommendedStatTotal(performer);

            // If the recommended total is 0, this division gives infinity or NaN.
            return GetStatValue(performer.Formation)/recommended;
        }

        public override int GetRecommendedStatTotal(IGameEventPerformer performer)
        {
            var strMul = performer.StrengthMultiplier;
            // The table holds one entry per level, starting with level 1. A multiplier of zero or
            // less is treated as 1. Example: a table value of 500 with a multiplier of 1.5 gives
            // 750, and the cast to int drops any fraction.
            return (int) (GameEventRules.FleetEventDifficultyTable[Level - 1] * (strMul <= 0 ? 1 : strMul));
        }

        public override int GetMinimumStatTotal(IGameEventPerformer performer)
        {
            return GetRecommendedStatTotal(performer);
        }

        public bool IsCompletableWith(Card card)
        {
            // A card completes the event when it has a MERCENARY_FLEETEVENT_LEVEL_COMPLETION
            // effect whose modifier, cut down to an int, equals Level. A null card returns false.
            if (card?.Effects.FirstOrDefault(effect => effect.TargetAttribute ==
                                                       Attrib.MERCENARY_FLEETEVENT_LEVEL_COMPLETION &&
                                                       (int) effect.Modifier == Level) == null)
            {
                return false;
            }
            return true;
        }

        public bool CanSee(Player player)
        {
            var eState = GetState();
            // Only the owner can see the event, and only while it is Active or Pending.
            return player == Owner && (eState == GameEventState.Active || eState == GameEventState.Pending);
        }
           

        #endregion

        #region Other Members

        public void Copy(FleetEvent toCopy)
        {
            // The state, timing and pending-modification fields are not copied.
            GameEventID = toCopy.GameEventID;
            _groupIndex = toCopy.GroupIndex;
            _name = toCopy.Name;
            Cache = toCopy.Cache;
            Level = toCopy.Level;
            Position = toCopy.Position;
        }

        #endregion
    }
}
