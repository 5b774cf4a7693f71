/*
 * Models board events that a fleet formation, reached through IGameEventPerformer, can take on,
 * along with a random resource reward and an NPC-owned station. GameEvent stores the event id, hex
 * position and level under BSON element names. It checks a performer in a fixed chain: unit role,
 * then escort count, then stats, with each subclass supplying the roles, escort numbers and stat
 * thresholds. Mission divides a formation stat by a difficulty-table total, and StarMission
 * compares plasma harvesting against level-based rules. ResourceRangeReward refills a performer's
 * cargo with a roll between a minimum and a maximum.
 */
namespace Prosper.GameEvents {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using MongoDB.Bson.Serialization.Attributes;
	using Starborne.Commons.Entities;
	using Starborne.GameRules.Units;
	using MongoDB.Bson;
	public abstract class GameEvent : AEntity<MongoDB.Bson.ObjectId> {
		public abstract string LocalizeId { get; }
		public abstract string Name { get; }
		public abstract int Prestige { get; }
		public abstract GameEventType Type { get; }	
		[BsonElement("eID")] public int GameEventID { get; protected set; }
		[BsonElement("position")] public HexIndex Position { get; protected set; }
		/// <summary>
		/// Level is persisted as "difficulty". Mission uses it as a 1-based table column, and
		/// DifficultyToString labels the values 1 to 5.
		/// </summary>
		[BsonElement("difficulty")] public int Level { get; protected set; }
		public abstract UnitRole[] RequiredUnitRoles { get; }
		public abstract GameEventState GetState();
		public abstract bool FulfillsStatRequirements(IGameEventPerformer objectBeingUsed);
		public abstract int GetRequiredEscortNumber(IGameEventPerformer objectBeingUsed);
		public abstract IEnumerable<Attrib> GetRequiredAttributes();
		public abstract double GetStatValue(Formation formation);
		public abstract int GetMinimumStatTotal(IGameEventPerformer objectBeingUsed);
		public abstract int GetRecommendedStatTotal(IGameEventPerformer objectBeingUsed);
		protected GameEvent() { }
		/// <summary>
		/// Gives id -1 and HexIndex.Unknown, so Mission and StarMission report such an event as
		/// Unspawned until a position is set.
		/// </summary>
		protected GameEvent(int level) : this (-1, HexIndex.Unknown, level) { }
		protected GameEvent(int gameEventId, HexIndex position, int level) { GameEventID = gameEventId; Position = position; Level = level; }
		/// <summary>
		/// Moving the event to any position other than HexIndex.Unknown makes both subclasses'
		/// GetState return Active.
		/// </summary>
		public void SetPosition(HexIndex position) { Position = position; }
		// Returns a list of all attribs that should be assigned to units in a formation when considering Mimicry.
		public virtual List<Attrib> GetMimicRoleAttributes() { 
			List<Attrib> ret = new List<Attrib>();
			foreach (UnitRole role in RequiredUnitRoles) {
				// Roles other than these four add no attrib, and a role listed twice adds its
				// attrib twice.
				if (role == UnitRole.OffenseFleets) ret.Add(Attrib.UNIT_MIMIC_ROLE_OFFENSE);
				else if (role == UnitRole.DefenseFleets) ret.Add(Attrib.UNIT_MIMIC_ROLE_DEFENSE);
				else if (role == UnitRole.IndustrialFleets) ret.Add(Attrib.UNIT_MIMIC_ROLE_INDUSTRIAL);
				else if (role == UnitRole.ReconFleets) ret.Add(Attrib.UNIT_MIMIC_ROLE_RECON);
			}
			return ret;
		}
		/// <summary>
		/// Short-circuits in order: a null performer gives false, and the stat check runs only
		/// after the unit check passes.
		/// </summary>
		public virtual Boolean FulfillsRequirements(IGameEventPerformer prerequisite) { return prerequisite != null && FulfillsUnitRequirements(prerequisite) && FulfillsStatRequirements(prerequisite); }
		public virtual Boolean FulfillsUnitRequirements(IGameEventPerformer performer) { return performer != null && FulfillsUnitRole(performer) && FulfillsEscortRequirements(performer); }
		/// <summary>
		/// One is taken off the formation's escort count before comparing, so a required number of
		/// 3 needs EscortNumber of at least 4.
		/// </summary>
		public virtual Boolean FulfillsEscortRequirements(IGameEventPerformer performer) { return performer != null && performer.Formation.EscortNumber - 1 >= GetRequiredEscortNumber(performer); }
		// At least one Fleet in the provided formation has at least one of the required roles, or a single fleet has one of the present mimic attribs (indicating that it could satisfy mimic reqs).
		public virtual Boolean FulfillsUnitRole(IGameEventPerformer performer) {
			if (performer == null) return false;
			Formation formation = performer.Formation;
			UnitRole[] roles = RequiredUnitRoles;
			List<Attrib> mimicAttributes = GetMimicRoleAttributes();
			foreach (Fleet f in formation) {
				// Returns on the first fleet whose type maps to a required role.
				UnitRole type = XUnitType.Role(f.Type);
				if (roles.Contains(type)) return true;
				// A fleet with a positive value in any mimic attrib also satisfies the role, even
				// when its own role does not match.
				foreach (Attrib a in mimicAttributes)
					if (f.Stats[a] > 0) return true;
			}
			return false;
		}
		public override string ToString() {
			GameEventState state = GetState();
			// Produces text such as "STATUS: Active Mission event. Position: " followed by the
			// position's own string form.
			return "STATUS: " + state.ToString() + " " + Type + " event. Position: " + Position;
		}
		public String DifficultyToString() {
			int c = this.Level;
			switch (c) {
				case 1: return "Low";
				case 2: return "Moderate";
				case 3: return "Substantial";
				case 4: return "Severe";
				case 5: return "Critical";
			}
			// Any level outside 1 to 5, such as 7, gives "Unknown (7)".
			return "Unknown (" + c + ")";
		}
	}
}
namespace Prosper.GameEvents {
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using Prosper.GamePieces;
	using Starborne.Players;
	using Starborne.Commons.Entities.Caches;
	using MongoDB.Bson.Serialization.Attributes;
	using MongoDB.Bson;
	using Prosper.Board;
	using Starborne.Commons.Entities.Detection;
	/// <summary>
	/// A combat or recon mission whose success depends on how the formation's matching stat
	/// compares with a difficulty-table total.
	/// </summary>
	public class Mission : GameEvent, IDetectable, IHazPosition {
		/// <summary>
		/// Backing field for Name. It is persisted, and it stays null when the constructor receives
		/// no name.
		/// </summary>
		[BsonElement("name")] private String _name;
		[BsonElement("missionType")] public MissionType MissionType { get; private set; }
		[BsonElement("cache")] public Starborne.Commons.Entities.Caches.ACache Cache { get; set; }	
		[BsonElement("facName")] public String Faction { get; private set; } // A lot of mission secrets are tied to specific factions. To avoid duplications, the mission keeps track of what faction it must find a secret for. N.B. this value is NULL unless the mission is a faction mission.
		/// <summary>
		/// Computed from Level on each read and not stored in BSON.
		/// </summary>
		[BsonIgnore] public int Interference { get { return GameEventRules.GetMissionInterference(Level); } }
		[BsonIgnore] public override string Name { get { return _name; } }
		public override string LocalizeId { get { return "ge_mission"; } }
		public override GameEventType Type { get { return GameEventType.Mission; } }
		/// <summary>
		/// Level 3 gives a prestige of 6.
		/// </summary>
		public override int Prestige { get { return this.Level * 2; } }
		/// <summary>
		/// Produces an unspawned mission with id -1 and level -1.
		/// </summary>
		public Mission() : base(-1, HexIndex.Unknown, -1) { }
		public Mission(MissionType missionType, int id, HexIndex position, ACache cache, int level = -1, string name = null, string faction = null) : base(id, position, level) {
			this.MissionType = missionType;
			this._name = name;
			Faction = faction;
			Cache = cache;
		}
		public override GameEventState GetState() {
			if (Position != HexIndex.Unknown) return GameEventState.Active;
			return GameEventState.Unspawned;
		}
		/// <summary>
		/// Alien missions need the same defensive firepower as Defense missions, and any other type
		/// gets the placeholder attrib.
		/// </summary>
		public override IEnumerable<Attrib> GetRequiredAttributes() {
			List<Attrib> statsRequired = new List<Attrib>();
			if(this.MissionType == MissionType.Offense)
				statsRequired.Add(Attrib.UNIT_OFFENSE_FIREPOWER);
			else if(this.MissionType == MissionType.Defense)
				statsRequired.Add(Attrib.UNIT_DEFENSIVE_FIREPOWER);
			else if(this.MissionType == MissionType.Alien)
				statsRequired.Add(Attrib.UNIT_DEFENSIVE_FIREPOWER);
			else if(this.MissionType == MissionType.Recon)
				statsRequired.Add(Attrib.UNIT_RECSTR);
			else
				statsRequired.Add(Attrib.PLACEHOLDER_ATTRIBUTE);
			return statsRequired;
		}
		/// <summary>
		/// Checks the performer's formation, not the performer, for null before running the same
		/// unit-then-stat chain as the base.
		/// </summary>
		public override Boolean FulfillsRequirements(IGameEventPerformer prerequisite) { return prerequisite.Formation != null  && FulfillsUnitRequirements(prerequisite) && FulfillsStatRequirements(prerequisite); }
		/// <summary>
		/// Passes when the ratio from GetStatResult reaches the MinimumToSucceedMission fraction,
		/// not when a raw stat total does.
		/// </summary>
		public override Boolean FulfillsStatRequirements(IGameEventPerformer performer) { return performer != null && this.GetStatResult(performer) >= GameEventRules.MinimumToSucceedMission; }
		public override double GetStatValue(Formation formation) {
				if(this.MissionType == MissionType.Offense)
					return formation.OffenseFirepower;
				else if(this.MissionType == MissionType.Defense)
					return formation.DefenseFirepower;
				else if(this.MissionType == MissionType.Alien)
					return formation.DefenseFirepower;
				else if(this.MissionType == MissionType.Recon)
					return formation.ReconStrength;
				// Mission types without a mapping count as zero.
				return 0;
		}
		public override int GetRecommendedStatTotal(IGameEventPerformer performer) {
			double st = performer.StrengthMultiplier;
			// Reads the table cell at the mission type's integer value and Level - 1, so Level
			// must be at least 1. The cell is scaled by the strength multiplier, where a value of
			// zero or less counts as 1, then truncated. A cell of 1000 gives 1500 with multiplier
			// 1.5 and 1000 with multiplier 0.
			return (int)(GameEventRules.MissionDifficultyTable[(int)MissionType, Level - 1]*(st <= 0 ? 1 : st));
		}
		/// <summary>
		/// Truncated after scaling. For example, a recommended total of 1500 and a rule of 0.5
		/// would give 750.
		/// </summary>
		public override int GetMinimumStatTotal(IGameEventPerformer performer) { return (int)(this.GetRecommendedStatTotal(performer) * GameEventRules.MinimumToSucceedMission); }
		/// <summary>
		/// Divides the formation stat picked by mission type by the recommended total. A formation
		/// at the recommended total gives 1.
		/// </summary>
		public double GetStatResult(IGameEventPerformer performer) {
			int mission_stats = GetRecommendedStatTotal(performer);
			Formation formation = performer.Formation;
			if(this.MissionType == MissionType.Offense)
				return formation.OffenseFirepower / mission_stats;
			else if(this.MissionType == MissionType.Defense)
				return formation.DefenseFirepower / mission_stats;
			else if(this.MissionType == MissionType.Alien)
				return formation.DefenseFirepower / mission_stats;
			else if(this.MissionType == MissionType.Recon)
				return formation.ReconStrength / mission_stats;
			// Mission types without a mapping report a full result of 1.
			return 1;
		}
		public override int GetRequiredEscortNumber(IGameEventPerformer performer) {
			// Level plus the performer's modifier, floored at zero. Level 2 with modifier -3 gives
			// 0.
			int ret = Level + performer.EscortModifier;
			if (ret < 0) ret = 0;
			return ret;
		}
		[BsonIgnore] public override UnitRole[] RequiredUnitRoles {
			get {
				switch(this.MissionType) {
				case MissionType.Offense:
					return new UnitRole[1] {UnitRole.OffenseFleets};
				case MissionType.Defense:
					return new UnitRole[1] {UnitRole.DefenseFleets};
				case MissionType.Alien:
					return new UnitRole[1] {UnitRole.DefenseFleets};
				case MissionType.Recon:
					return new UnitRole[1] { UnitRole.ReconFleets };
				default:
					// An unmapped type gets a one-element array holding the enum's default value.
					return new UnitRole[1];
				} 
			}
		}
		public double GetCompletionSpeedModifier(IGameEventPerformer performer) { 
			double statResultModifier = GetStatResult(performer);
			// Clamps the stat ratio to the range from MinimumToSucceedMission to 1. A ratio of 1.4
			// becomes 1, and a ratio below the minimum is raised to the minimum.
			if(statResultModifier < GameEventRules.MinimumToSucceedMission) statResultModifier = GameEventRules.MinimumToSucceedMission;
			else if(statResultModifier > 1) statResultModifier = 1;
			return statResultModifier;
		}
		/// <summary>
		/// Copies the mission's fields from another instance, but not the entity id.
		/// </summary>
		public void Copy(Mission toCopy) {
			MissionType = toCopy.MissionType;
			GameEventID = toCopy.GameEventID;
			Position = toCopy.Position;
			this._name = toCopy.Name;
			Level = toCopy.Level;
			Position = toCopy.Position;
			Faction = toCopy.Faction;
			Cache = toCopy.Cache;
		}
	}
}
namespace Prosper.GameEvents {
	using System;
	using MongoDB.Bson.Serialization.Attributes;
	using Starborne.Commons.Entities;
	using Starborne.Commons.Events.Movers;
	using Prosper.GamePieces.Structures;
	using Prosper.Entities.Stations;
	
	/// <summary>
	/// Holds a minimum and a maximum resource bundle. Only the performer overload of Apply turns
	/// them into cargo.
	/// </summary>
	public class ResourceRangeReward : AObject, IGameEventReward {
		[BsonElement("_minR")] public DynamicResource MinReward; 	// Minimum reward for this mission in resources
		[BsonElement("_maxR")] public DynamicResource MaxReward; 	// Maximum reward for this mission in resources
		/// <summary>
		/// Minimum amounts truncated to whole numbers.
		/// </summary>
		public int MinMetals { get{ return (int)MinReward.Metals; } }
		public int MinGases { get{ return (int)MinReward.Gases; } }
		public int MinCrystals { get{ return (int)MinReward.Crystals; } }
		public GameEventRewardType Type { get { return GameEventRewardType.ResourceRange; } }
		public ResourceRangeReward(DynamicResource minReward, DynamicResource maxReward) {
			MinReward = minReward;
			MaxReward = maxReward;
		}
		public void Apply(Player player) {
		}
		public void Apply(Station station) {
		}
		public void Apply(Formation formation) {
		}
		public void Apply(IGameEventPerformer performer, double modifier, int prestige = 0) {
			Random random = new Random();
			double cargoSpace = performer.Cargo.CargoSpace;
			// Cargo space is read before the cargo is replaced, so anything already carried is
			// dropped and the reward is fitted to the space read first.
			performer.Cargo = new Cargo();
			double max_m = MaxReward.Metals*modifier;
			// The maximum is scaled by the modifier but never falls below the minimum. With a
			// minimum of 100, a maximum of 400 and a modifier of 0.5, the roll covers 100 to 200.
			if(max_m < MinReward.Metals) max_m = MinReward.Metals;
			// Random.Next excludes its upper bound, so the + 1 makes the scaled maximum reachable.
			double mRand = random.Next((int)MinReward.Metals, (int)max_m + 1);
			double max_g = MaxReward.Gases*modifier;
			if(max_g < MinReward.Gases) max_g = MinReward.Gases;
			double gRand = random.Next((int)MinReward.Gases, (int)max_g + 1);
			double max_c = MaxReward.Crystals*modifier;
			if(max_c < MinReward.Crystals) max_c = MinReward.Crystals;
			double cRand = random.Next((int)MinReward.Crystals, (int)max_c + 1);
			DynamicResource finalReward = new DynamicResource(0, mRand, gRand, cRand);
			// The rolled bundle is fitted to the cargo space captured before the reset.
			finalReward = finalReward.GetForCargoCapacity(cargoSpace);
			performer.Cargo.AddResources(finalReward);	
		}
	}
}
namespace Prosper.GameEvents {
	using System.Linq;
	using System.Collections.Generic;
	using Starborne.Commons.Entities.GameEvents;
	using Prosper.GamePieces;
	using MongoDB.Bson.Serialization.Attributes;
	using MongoDB.Bson;
	using Prosper.Board;
	using Starborne.Commons.Entities.Detection;
	/// <summary>
	/// A harvesting event that only industrial fleets, or fleets that can mimic them, can perform,
	/// scored by the formation's plasma harvesting.
	/// </summary>
	public class StarMission : ATimedGameEvent, IDetectable, IHazPosition {
		[BsonElement("timerEnd")] public System.DateTime TimerEnd { get; set; } 	// The DateTime at which the timer will end and this StarMission will complete. If the mission is not started, this value is DateTime.MinValue.
		[BsonElement("res")] public ResourceRangeReward RewardRange { get; set; } 	// The range of resources that this star mission awards. The player can get a percent of the difference between the min and max Rewards depending on how efficient their harvesting ships are.
		public override string LocalizeId { get { return "ge_starmission"; } }
		public override GameEventType Type { get { return GameEventType.StarMission; } }
		public int Interference { get { return 0; } }
		public override string Name { get { return "Star Harvesting Opportunity"; } }
		public override int Prestige { get { return 0; } }
		public StarMission() : base(-1, -1) { }
		/// <summary>
		/// Runs the parameterless constructor first, then assigns the id, level, position and
		/// reward range.
		/// </summary>
		public StarMission(
			int gameEventId,
			int level, 
			HexIndex position, 
			ResourceRangeReward rewardRange
			) : this() {
					GameEventID = gameEventId;
					Level = level;
					Position = position;
					RewardRange = rewardRange;
		}
		public override GameEventState GetState() {
			if (Position != HexIndex.Unknown) return GameEventState.Active;
			return GameEventState.Unspawned; 
		}
		public override UnitRole[] RequiredUnitRoles {
			get { return new UnitRole[1] { UnitRole.IndustrialFleets }; }
		}
		/// <summary>
		/// Compares the raw plasma harvesting value with a fixed minimum that does not depend on
		/// Level.
		/// </summary>
		public override bool FulfillsStatRequirements(IGameEventPerformer performer) { return performer.Formation.PlasmaHarvesting >= GetMinimumStatTotal(performer); } 
		/// <summary>
		/// No escorts are required, so the base escort check only needs EscortNumber - 1 to be at
		/// least 0.
		/// </summary>
		public override int GetRequiredEscortNumber(IGameEventPerformer performer) { return 0; }
		public override int GetMinimumStatTotal(IGameEventPerformer performer) { return GameEventRules.MinimumToSucceedStarMission; }
		public override int GetRecommendedStatTotal(IGameEventPerformer performer) { return GameEventRules.GetStarMissionStatRequirementForLevel(Level); }
		public double GetStatResult(IGameEventPerformer performer) {
			int starMissionStats = GetRecommendedStatTotal(performer);
			// Harvesting divided by the level's recommended total, then clamped between the two
			// StarMission modifier caps.
			double ret = (performer.Formation.PlasmaHarvesting / starMissionStats);
			if (ret < GameEventRules.StarMissionMinimumModifierCap) ret = GameEventRules.StarMissionMinimumModifierCap;
			else if(ret > GameEventRules.StarMissionMaximumModifierCap) ret = GameEventRules.StarMissionMaximumModifierCap;
			return ret;
		}
		public override double GetStatValue(Formation formation) { return formation.PlasmaHarvesting; }
		public override IEnumerable<Attrib> GetRequiredAttributes() { return new Attrib[] { Attrib.UNIT_PLASMA_HARVESTING }; }
		/// <summary>
		/// Copies the id, reward range, position and level, leaving TimerEnd unchanged.
		/// </summary>
		public void Copy(StarMission toCopy) {
			GameEventID = toCopy.GameEventID;
			RewardRange = toCopy.RewardRange;
			Position = toCopy.Position;
			Level = toCopy.Level;
		}
	}
}
namespace Prosper.Entities {
	using Starborne.Commons.Entities;
	using MongoDB.Bson;
	/// <summary>
	/// A concrete entity keyed by a MongoDB ObjectId, with no members of its own.
	/// </summary>
	public class MongoEntity : AEntity<MongoDB.Bson.ObjectId> {
		public MongoEntity() { }
	}
}
namespace Prosper.Entities.Stations {
	using System;
	using System.Collections.Generic;
	using Prosper.Entities.Empires;
	using MongoDB.Bson.Serialization.Attributes;
	using Starborne.Commons.Entities.Caches;
	using MongoDB.Bson;
	using Prosper.Board;
	using Prosper.Attributes;
	using Prosper.GamePieces.Structures;
	/// <summary>
	/// A station with a template id, a cache and optional tooltip localisation keys.
	/// </summary>
	public class NpcStation : Station {
		[BsonElement("tid")] public int TemplateId { get; set; }
		[BsonElement("cache")] public ACache Cache { get; set; }
		[BsonElement("tooltipTitleKey")] public String TooltipTitleKey { get; set; }
		[BsonElement("tooltipBodyKey")] public String TooltipBodyKey { get; set; }
		/// <summary>
		/// NPC stations never report being out of supply.
		/// </summary>
		[BsonIgnore] public override bool IsOutOfSupply { get { return false; } }
		public NpcStation() {}
		public NpcStation(
			Empire empire,
			HexIndex position,
			string name,
			bool isCapital,
			IDictionary<int, int> buildings,
			bool indestructible
			) : base(empire, position, name, isCapital, buildings) {
				// Set after the base constructor has run.
				this.Indestructible = indestructible;
			}
		public NpcStation(
			int id, 
			int empireId, 
			HexIndex position,
			String name, 
			Starborne.Players.RestrictionType dockingRestriction,
			StatModifiers baseModifiers, 
			UnitProducer garrison,
			int level, 
			ResourceHandler resourceHandler,
			String tooltipTitleKey,
			String tooltipBodyKey
			) : base(id, empireId, position, name, dockingRestriction, baseModifiers, garrison, level, resourceHandler) {
			this.TooltipTitleKey = tooltipTitleKey;
			this.TooltipBodyKey = tooltipBodyKey;
		}
		public Boolean HasTooltip() {
			// A tooltip exists only when both the title key and the body key are set.
			return TooltipBodyKey != null && TooltipTitleKey != null;
		}
		public override Station GetObservable() {
			// Reduces the station's current effects to StatModifiers with no attribs excluded. The
			// new station gets a fresh UnitProducer built over this station and a new
			// ResourceHandler, and TemplateId, Cache and Indestructible are not passed on.
			StatModifiers stats = StatModifiers.ExtractModifiers(GetEffects(), new Attrib[0]);
			return new NpcStation(Id, EmpireId, Position, Name, DockingRestriction, stats, new UnitProducer(this), Level, new ResourceHandler(), TooltipTitleKey, TooltipBodyKey);
		}
	}
}
