/*
 * Models a player's fleet as a Unit whose own fields (owner, name, fuel, experience, hex position,
 * level, cards by slot, movement event id) are persisted to MongoDB, while everything derived is
 * marked BsonIgnore and recomputed when read. Every stat accessor that reads Stats builds a fresh
 * FleetStats from the fleet on that call, so its value reflects the current level, cards and
 * modifiers with no cached result to invalidate. Owner, empire, movement and garrison counterpart
 * are looked up through managers by stored id or position rather than held as references.
 * AsObservedBy decides how much of the fleet another player gets to see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.Entities.Empires;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.Commons.Attributes.Cards;
using Starborne.GameRules.Units;
using Starborne.Commons.Managers.Events;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

using MongoDB.Bson.Serialization.Attributes;

namespace Prosper {
	public class Fleet : Unit {
		/// <summary>
		/// Not persisted; only the parameterless constructor assigns it, so after the station
		/// constructor or SetCardHolder(null) the Cards getter creates it on first use.
		/// </summary>
		[BsonIgnore] FleetCardContainer _cardContainer;
        /// <summary>
        /// Not persisted and created lazily by Modifiers, so modifiers added at runtime are not
        /// kept when the fleet is loaded from the database again.
        /// </summary>
        [BsonIgnore] StatModifiers _modifiers;

        [BsonElement("_n")] public string Name { get; private set; }
        [BsonElement("pId")] public short OwnerId { get; private set; }
        [BsonElement("f")] public double CurrentFuel { get; private set; }
        [BsonElement("xp")] public double Experience { get; private set; }
        [BsonElement("pos")] public HexIndex Position { get; private set; }
        [BsonElement("_l", Order = 1)] public int Level { get; private set; }
        [BsonElement("cs")] public Dictionary<CardSlotIndex, AttachedCard> AttachedCardsBySlot { get; private set; }
        /// <summary>
        /// Zero means the fleet has no movement event; IsMoving and Movement both depend on this
        /// convention.
        /// </summary>
        [BsonElement("eId")] public int EventId { get; private set; }

		/// <summary>
		/// Used by AsObservedBy; starts at level 0, not moving and with an empty card-slot map.
		/// </summary>
		public Fleet() {
			this._cardContainer = new FleetCardContainer(this);
			this.Level = 0;
			this.EventId = 0;
			this.AttachedCardsBySlot = new Dictionary<CardSlotIndex, AttachedCard>();
		}

		/// <summary>
		/// Places the fleet on the station's hex under the station owner's id; fuel and experience
		/// start at 0 until Refuel or SetLevelAndExperience is called.
		/// </summary>
		public Fleet(Station station, UnitType type, int amount, string name = null)
			: base(type, station, amount) {
			this.OwnerId = station.Owner.Id;
			this.Position = station.Position;
			// With no name given, the unit type definition's name is used, e.g. a type named
			// "Corvette" gives "Corvette Fleet".
			this.Name = name ?? string.Format("{0} Fleet", UnitRules.GetDefinition(type).Name);
			this.AttachedCardsBySlot = new Dictionary<CardSlotIndex, AttachedCard>();
		}

		/// <summary>
		/// Resolved from OwnerId on every access rather than stored, so it follows whatever the
		/// player manager returns for that id.
		/// </summary>
		[BsonIgnore]
		public override Player Owner { get { return PlayerManager.Number(this.OwnerId); } }
		[BsonIgnore]
        public override Empire Empire { get { return EmpireManager.RuledByID(OwnerId); } }


		/// <summary>
		/// MaxFuel is computed from current stats, so refuelling after a level or card change fills
		/// to the new capacity.
		/// </summary>
		public void Refuel() {
			this.CurrentFuel = this.MaxFuel;
		}


		public void SetCardHolder(FleetCardContainer container) {
			_cardContainer = container;
		}

		public void SetName(string fleetName) {
			this.Name = fleetName;
		}

		/// <summary>
		/// Level only ever rises and negative experience is ignored: at level 3, (2, 50) keeps
		/// level 3 and sets experience to 50, while (5, -1) raises the level to 5 and leaves
		/// experience unchanged.
		/// </summary>
		public void SetLevelAndExperience(int level, int xpToSet) {
			if (this.Level < level) {
				this.Level = level;
			}

			if (xpToSet >= 0) {
				this.Experience = xpToSet;
			}
		}

		public void SetPosition(HexIndex toPosition) {
			this.Position = toPosition;
		}


		#region Stats
        /// <summary>
        /// Virtual and lazily created, so a fleet built by either constructor, or given a null
        /// holder, still returns a container.
        /// </summary>
        [BsonIgnore] public virtual FleetCardContainer Cards {
			get {
				if (_cardContainer == null) {
					this._cardContainer = new FleetCardContainer(this);
				}
				return _cardContainer;
			}
		}
		/// <summary>
		/// Taken from the unit rules using only type and level, not cards or modifiers.
		/// </summary>
		[BsonIgnore] public IStats BaseStats { get { return UnitRules.GetBaseStats(Type, Level); } }
		/// <summary>
		/// A new FleetStats is built on each access, and each accessor below builds its own.
		/// </summary>
		[BsonIgnore] public FleetStats Stats { get { return new FleetStats(this); } }
		[BsonIgnore] public StatModifiers Modifiers { get 
			{ 
				if (_modifiers == null) 
				{ 
					_modifiers = new StatModifiers (); 
				} 
				return _modifiers; 
			} 
		}

		#region Garrison Together Functions

        /// <summary>
        /// Returns the same-type unit from the garrison of a station on the fleet's hex only when
        /// that station has the same owner; otherwise null.
        /// </summary>
        [BsonIgnore] public Unit GarrisonCounterpart {
			get {
				var station = StationManager.At(this.Position);
				if (station != null && station.Owner == this.Owner) {
					return station.Garrison.GetUnit(Type);
				}
                return null;
			}
		}

		#endregion

		#region Stat Accessors

        /// <summary>
        /// Casts the raw level number to the enum, so only levels that have a defined member map to
        /// a named term.
        /// </summary>
        [BsonIgnore] public FleetLevelTermType LevelTerm { get { return (FleetLevelTermType)this.Level; } }
		/// <summary>
		/// Passes false as the third argument, unlike UpkeepIfUnitCount, which passes true; a null
		/// count is forwarded unchanged.
		/// </summary>
		public double GetStatWithCount(Attrib attr, int? countHypothetical = null) {
			return this.Stats.GetAttributeWithCount(attr, countHypothetical, false);
		}

		#region Combat Stat Accessors
        [BsonIgnore] public override double BaseOffenseFirepower { get { return this.Stats.BaseOffenseFirepower; } }
        [BsonIgnore] public override double OffenseFirepower { get { return this.Stats.OffenseFirepower; } }
        [BsonIgnore] public override double BaseDefenseFirepower { get { return this.Stats.BaseDefensiveFirepower; } }
        [BsonIgnore] public override double DefenseFirepower { get { return this.Stats.DefensiveFirepower; } }
        [BsonIgnore] public override double BaseBombardmentFirepower { get { return this.Stats.BaseBombardmentFirepower; } }
        [BsonIgnore] public override double BombardmentFirepower { get { return this.Stats.BombardmentFirepower; } }
        [BsonIgnore] public override double BaseCapitalFirepower { get { return this.Stats.BaseCapitalFirepower; } }
        [BsonIgnore] public override double CapitalFirepower { get { return this.Stats.CapitalFirepower; } }
        [BsonIgnore] public override double BaseSuppressionFirepower { get { return this.Stats.BaseSuppressionFirepower; } }
        [BsonIgnore] public override double SuppressionFirepower { get { return this.Stats.SuppressionFirepower; } }
        [BsonIgnore] public override double BaseBombDamage { get { return this.Stats.BaseBombDamage; } }
        [BsonIgnore] public override double BombDamage { get { return this.Stats.BombDamage; } }
        [BsonIgnore] public override double BaseInvasionStrength { get { return this.Stats.BaseInvasionStrength; } }
        [BsonIgnore] public override double InvasionStrength { get { return this.Stats.InvasionStrength; } }
        [BsonIgnore] public override double BaseHitPoints { get { return this.Stats.BaseHitPoints; } }
        [BsonIgnore] public override double HitPoints { get { return this.Stats.HitPoints; } }
        /// <summary>
        /// Both speeds are scaled by the global unit speed modifier, but ReturnSpeed starts from
        /// the unmodified speed instead of the modified one.
        /// </summary>
        [BsonIgnore] public override double Speed { get { return this.Stats.Speed * GameRules.UnitSpeedModifier; } }
        [BsonIgnore] public override double ReturnSpeed { get { return this.Stats.UnmodifiedSpeed * GameRules.UnitSpeedModifier; } }
        [BsonIgnore] public override double MaxCount { get { return this.Stats.MaxCount; } }
        [BsonIgnore] public override int Shields { get { return this.Stats.Shields; } }
        [BsonIgnore] public override double BaseCargo { get { return this.Stats.BaseCargo; } }
        [BsonIgnore] public double Cargo { get { return this.Stats.Cargo; } }
        [BsonIgnore] public double ProbeLifeTime { get { return this.Stats.ProbeLifeTime; } }
        [BsonIgnore] public double BaseScanStrength { get { return this.Stats.BaseScanStrength; } }
        [BsonIgnore] public override double ScanStrengthIncrement { get { return this.Stats.ScanStrengthIncrement; } }
        [BsonIgnore] public override double ScanStrength { get { return this.Stats.ScanStrength; } }
        [BsonIgnore] public double BaseReconStrength { get { return this.Stats.BaseReconStrength; } }
        [BsonIgnore] public override double ReconStrengthIncrement { get { return this.Stats.ReconStrengthIncrement; } }
        [BsonIgnore] public override double ReconStrength { get { return this.Stats.ReconStrength; } }
        [BsonIgnore] public override double SignalInterference { get { return this.Stats.SignalInterference; } }
        [BsonIgnore] public override double MaxFuel { get { return this.Stats.MaxFuel; } }
        /// <summary>
        /// The int cast truncates toward zero, e.g. 12.9 becomes 12.
        /// </summary>
        [BsonIgnore] public override int BaseXpValue { get { return (int)this.Stats.BaseXPValue; } }
        [BsonIgnore] public override int TotalXpValue { get { return (int)this.Stats.TotalXpValue; } }
        [BsonIgnore] public override double XpGainModifier { get { return this.Stats.XpGainModifier; } }
        [BsonIgnore] public override int RoutDuration { get { return this.Stats.RoutDuration; } }
        [BsonIgnore] public override int EnemyRoutModifier { get { return this.Stats.EnemyRoutModifier; } }
        [BsonIgnore] public override bool HasSuppressionImmunity { get { return this.Stats.HasSuppressionImmunity; } }
        [BsonIgnore] public int CardSpace {
			get {
				return this.Stats.CardSpace;
			}
		}
        [BsonIgnore] public double MissionEventStrengthModifier { get { return this.Stats.MissionEventStrengthModifier; } }
        [BsonIgnore] public double FleetEventStrengthModifier { get { return this.Stats.FleetEventStrengthModifier; } }
        [BsonIgnore] public int EscortModifier { get { return this.Stats.EscortModifier; } }
        [BsonIgnore] public int EscortNumber { get { return this.Stats.EscortNumber; } }
        [BsonIgnore] public override double PlasmaHarvesting { get { return this.Stats.PlasmaHarvesting; } }
        public double UpkeepIfUnitCount(int unitCount) {
			return this.Stats.UpkeepForUnitCount(unitCount, true);
		}
        [BsonIgnore] public override double Upkeep { get { return this.Stats.Upkeep; } }
        [BsonIgnore] public double UpkeepWithoutPenalty { get { return this.Stats.UpkeepWithoutPenalty; } }
		#endregion
		#endregion

		#region Defensive Mission Methods

		/// <summary>
		/// Adds the penalty for the given hex to the penalty-free upkeep, so the result depends on
		/// that position rather than on where the fleet currently is.
		/// </summary>
		public double GetUpkeepWithPenaltyAtPosition(HexIndex position) {
			return this.UpkeepWithoutPenalty + this.Stats.UpkeepPenaltyAt(position);
		}

		#endregion

		#region Movement Methods

		public void SetEventId(int id) {
			this.EventId = id;
		}
        /// <summary>
        /// Looked up by EventId on each access; while the fleet is not moving the id is 0.
        /// </summary>
        [BsonIgnore] public Starborne.Commons.Events.MovementEvent Movement { get { return MovementEventManager.GetMovementEventWithId(this.EventId); } }
		[BsonIgnore] public bool IsMoving { get { return this.EventId != 0; } }

		#endregion

		#region Cards Methods

		/// <summary>
		/// Filters the effects gathered from the card container down to one range.
		/// </summary>
		public IEnumerable<Effect> GetEffectsAtRange(EffectRange range) {
			return this.Cards.AllEffects
				.Where(e => e.Range == range);
		}

		/// <summary>
		/// An effect matches when its target equals the requested one, or when the requested target
		/// reports IsSubTypeOf the effect's target, so an effect on a broader target also answers a
		/// narrower request.
		/// </summary>
		public IEnumerable<Effect> GetEffectsAtRange(EffectRange range, EffectTarget target) {
			return this.GetEffectsAtRange(range)
				.Where(e => e.Target == target || target.IsSubTypeOf(e.Target));
		}

		#endregion

		/// <summary>
		/// The owner gets this same instance; any other player gets a new fleet carrying only id,
		/// name, position, type, owner, count and level, with fuel, experience, cards and movement
		/// event left at their defaults.
		/// </summary>
		public Fleet AsObservedBy(Player player) {
			if (this.OwnerId == player.Id) {
				return this;
			} else {
				return new Fleet {
					Id = this.Id,
					Name = this.Name,
					Position = this.Position,
					Type = this.Type,
					OwnerId = this.OwnerId,
					Count = this.Count,
					Level = this.Level,
				};
			}
		}
		#endregion
	}
}
