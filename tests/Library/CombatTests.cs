/*
 * Runs whole battles against a small in-memory World that every static manager uses as its
 * handler. CreateWorld loads the shipped rules, replaces the ship types with three of its own,
 * points the managers at one World and adds two stations, so it has to run before anything the
 * managers look up. Fight then builds the combat state through CombatProcessor and starts the
 * instance. Each test reads the outcome from the state, round history, result and report headers.
 * Because the rules and managers are static, every test rebuilds them from scratch.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Board;
using Prosper.Commons.Entities.Messages;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.Managers;
using Starborne.Commons.Combat;
using Starborne.Commons.Combat.CombatInstances;
using Starborne.Commons.Combat.CombatStates;
using Starborne.Commons.Combat.Phases;
using Starborne.Commons.Combat.Structures;
using Starborne.Commons.Combat.Units;
using Starborne.Commons.Events;
using Starborne.GameRules.Structures;
using Starborne.GameRules.Units;
using Starborne.Players;
using Starborne.Shared.Commons.Managers.Handlers;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using Xunit;

namespace Tests.Library
{
	/// <summary>
	/// The combat tests set up the managers and the process-wide rules, as other test classes do,
	/// so they run apart from every other test.
	/// </summary>
	[CollectionDefinition("Game rules", DisableParallelization = true)]
	public class GameRulesCollection
	{
	}

	[Collection("Game rules")]
	public class CombatTests
	{
		/// <summary>
		/// Player ids of the two sides; AddStation also uses them as station owners, so the combat
		/// ids and station owners agree.
		/// </summary>
		private const short AttackerId = 1;
		private const short DefenderId = 2;
		/// <summary>
		/// Key into Station.Buildings; CreateWorld sets this building to level 2 on the target.
		/// </summary>
		private const int BuildingTypeId = 1;

		/// <summary>
		/// The players, empires, stations and fleets the managers hand out, as a server would hold
		/// them.
		/// </summary>
		private class World : IPlayerHandler, IEmpireHandler, IStationHandler, IFleetHandler, IOutpostHandler
		{
			/// <summary>
			/// The tests fill these lists directly. Every lookup below is a linear search, and
			/// FirstOrDefault gives null when nothing matches.
			/// </summary>
			public readonly List<Player> Players = new List<Player>();
			public readonly List<Empire> Empires = new List<Empire>();
			public readonly List<Station> Stations = new List<Station>();
			public readonly List<Fleet> Fleets = new List<Fleet>();

			public Player Me => Players[0];
			public Player Number(short id) => Players.FirstOrDefault(p => p.Id == id);
			public Player Named(string playerName) => Players.FirstOrDefault(p => p.Name == playerName);
			public IEnumerable<Player> AllPlayers => Players;

			public Empire Get(int id) => Empires.FirstOrDefault(e => e.Id == id);
			public Empire GetByOwner(Player ruler) => GetByOwner(ruler.Id);
			public Empire GetByOwner(short playerId) => Empires.FirstOrDefault(e => e.RulerID == playerId);

			public IEnumerable<Station> GetStations() => Stations;
			public IEnumerable<Station> GetRuledBy(int empireId) => Stations.Where(s => s.EmpireId == empireId);
			public Station GetStation(int id) => Stations.FirstOrDefault(s => s.Id == id);
			public Station At(HexIndex position) => Stations.FirstOrDefault(s => s.Position.Equals(position));

			public Fleet WithId(int id) => Fleets.FirstOrDefault(f => f.Id == id);
			public IEnumerable<Fleet> GetFleetsAt(HexIndex pos) => Fleets.Where(f => f.Position.Equals(pos));
			public IEnumerable<Fleet> GetFleetsOwnedBy(Player owner) => Fleets.Where(f => f.OwnerId == owner.Id);
			/// <summary>
			/// A fleet belongs to an empire when the fleet's owner is the empire's ruler, not
			/// through any empire id on the fleet.
			/// </summary>
			public IEnumerable<Fleet> GetFor(Empire empire) => Fleets.Where(f => f.OwnerId == empire.RulerID);
			public IEnumerable<Fleet> GetFor(Station station) => Fleets.Where(f => f.StationId == station.Id);

			/// <summary>
			/// Outpost lookups always return null or nothing, so every battle here is fought
			/// without outposts.
			/// </summary>
			Outpost IOutpostHandler.WithId(int id) => null;
			Outpost IOutpostHandler.At(HexIndex pos) => null;
			public IEnumerable<T> All<T>() where T : Outpost => Enumerable.Empty<T>();
			public IEnumerable<Outpost> For(Station station) => Enumerable.Empty<Outpost>();
			public OutpostIndexHandler IndexHandler { get; set; }

			/// <summary>
			/// Builds one player, one empire and one station per owner. For owner 2, the player is
			/// "Player2" with id 2, the empire gets id 12, and the caller picks the station id. The
			/// last ResourceHandler argument, 1000, is the capacity, as ResourceHandlerTests show
			/// with 100.
			/// </summary>
			public Station AddStation(int id, short ownerId, HexIndex position)
			{
				var player = new Player("Player" + ownerId, false) { Id = ownerId };
				var empire = new Empire(player) { Id = 10 + ownerId };
				var station = new Station(id, empire.Id, position, "Station" + id, RestrictionType.AlliesOnly, new StatModifiers(), null, 1,
					new ResourceHandler(new DynamicResource(50, 400, 300, 200), new DynamicResource(10, 0, 0, 0), 1000));
				station.SetGarrison(new UnitProducer(station));
				Players.Add(player);
				Empires.Add(empire);
				Stations.Add(station);
				return station;
			}
		}

		/// <summary>
		/// Every cost except metal is zero, so the cost of destroyed units counts metal alone;
		/// suppression and cargo default to zero.
		/// </summary>
		private static UnitDefinition Unit(UnitType type, double offense, double defense, double bombardment, double hitPoints, double metal, double suppression = 0, double cargo = 0)
		{
			return new UnitDefinition
			{
				Type = type,
				Name = type.ToString(),
				Stats = new Dictionary<Attrib, double>
				{
					{ Attrib.UNIT_OFFENSE_FIREPOWER, offense },
					{ Attrib.UNIT_DEFENSIVE_FIREPOWER, defense },
					{ Attrib.UNIT_BOMBARDMENT_FIREPOWER, bombardment },
					{ Attrib.UNIT_HP, hitPoints },
					{ Attrib.COST_MTL, metal },
					{ Attrib.COST_GAS, 0 },
					{ Attrib.COST_CRS, 0 },
					{ Attrib.UNIT_SUPPRESSION_FIREPOWER, suppression },
					{ Attrib.UNIT_CARGO, cargo }
				}
			};
		}

		/// <summary>
		/// The shipped rules (building 1, the refinery, has 50 hit points a level) with ship types
		/// of their own, since the shipped ones carry no bombardment or suppression; then a defended
		/// station at (3,4) and the attacker's home station at (0,0).
		/// </summary>
		private static World CreateWorld(out Station target, out Station home)
		{
			ShippedRules.Load();
			CombatRules.Initialize();
			// UnitRules gets only the three ship types below, with no stat progression, one
			// experience threshold of 0 and no card slots.
			UnitRules.Initialize(new UnitRuleDefinitions
			{
				Units = new List<UnitDefinition>
				{
					Unit(UnitType.HeavyAssault, 10, 0, 20, 10, 100, cargo: 30),
					Unit(UnitType.LightAssault, 0, 0, 0, 10, 50, suppression: 100),
					Unit(UnitType.LightDefense, 0, 10, 0, 10, 30)
				},
				StatProgression = new List<LevelledEffect>(),
				FleetExperienceLevelThresholds = new[] { 0 },
				CardSlotConfiguration = new ICardSlot[0]
			});

			var world = new World();
			// Every manager points at the same World, so the players, empires, stations and fleets
			// the tests add are what combat code finds.
			PlayerManager.AssignHandler(world);
			EmpireManager.AssignHandler(world);
			StationManager.AssignHandler(world);
			FleetManager.AssignHandler(world);
			OutpostManager.AssignHandler(world);

			home = world.AddStation(1, AttackerId, new HexIndex(0, 0));
			target = world.AddStation(2, DefenderId, new HexIndex(3, 4));
			// Building 1 at level 2 is what the assault tests expect to see knocked down to level
			// 0.
			target.Buildings[BuildingTypeId] = 2;
			// Three defenders at 30 metal each give the 90 in the assault test; tests that need
			// another garrison overwrite this count.
			target.SetGarrisonUnitCount(UnitType.LightDefense, 3);
			return world;
		}

		/// <summary>
		/// Sets up and runs a battle the way CombatProcessor.Process does, on a station with no
		/// outposts around it.
		/// </summary>
		private static ACombatInstance Fight(CombatType type, Station target, Formation formation)
		{
			var processor = new CombatProcessor();
			var context = new CombatContext(type);
			// The structure and the attacking and defending units come from the processor, while
			// the lists of missile batteries, navy bases and fortresses stay empty.
			var state = new CombatState(processor.GetCombatStructure(target),
				processor.GetAttackCombatUnits(formation, context),
				processor.GetDefenseCombatUnits(target, context),
				new List<MissileBattery>(), new List<NavyBase>(), new List<Fortress>());
			// No other player ids are passed. Start must play the battle to its end, since every
			// caller reads the results as soon as it returns.
			var combat = processor.GetCombatInstance(type, target.Position, state, AttackerId, DefenderId, new short[0]);
			combat.Start();
			return combat;
		}

		[Fact]
		public void AssaultWipesOutTheGarrisonAndDestroysTheStation()
		{
			var world = CreateWorld(out var target, out var home);
			// Ten heavy assault ships give 100 offense firepower, 10 each, which is the figure the
			// wire test reads back from the first engagement.
			var fleet = new Fleet(home, UnitType.HeavyAssault, 10) { Id = 5 };
			world.Fleets.Add(fleet);

			var combat = Fight(CombatType.Assault, target, new Formation(fleet));

			var attacker = Assert.Single(combat.State.Attackers);
			var garrison = Assert.Single(combat.State.Defenders);
			Assert.IsType<GarrisonCombatUnit>(garrison);
			// All three defenders fall and no attacker is lost; 90 is 3 destroyed LightDefense at
			// 30 metal each.
			Assert.Equal(3, garrison.CountDestroyed);
			Assert.Equal(0, attacker.CountDestroyed);
			Assert.Equal(3, attacker.TotalDamageReceived);
			Assert.Equal(90, combat.CostOfDestroyedDefendingUnits);

			var station = Assert.IsType<StationCombatStructure>(combat.State.CombatStructure);
			Assert.True(station.IsDestroyed);
			Assert.Equal(0, Assert.Single(station.DamagedBuildings).CurrentLevel);
			Assert.Equal(CombatResultType.AttackerVictory, combat.Result);
			// The header depends on who reads it: the attacker is told the target was destroyed,
			// the defender that its station was.
			Assert.Equal("Assault : Target destroyed", combat.GetStringHeaderFor(AttackerId));
			Assert.Equal("Assault : Station destroyed", combat.GetStringHeaderFor(DefenderId));
			// History holds one entry per round, and all AssaultTotalRounds are recorded even
			// though the wire test shows the first engagement already leaves no defenders.
			Assert.Equal(CombatRules.AssaultTotalRounds, combat.CombatHistory.Count);
		}

		[Fact]
		public void AWeakFleetIsWornDownAndTheStationStands()
		{
			var world = CreateWorld(out var target, out var home);
			// Forty defenders against two heavy assault ships: the fleet is destroyed and only 2
			// defenders fall.
			target.SetGarrisonUnitCount(UnitType.LightDefense, 40);
			var fleet = new Fleet(home, UnitType.HeavyAssault, 2) { Id = 6 };
			world.Fleets.Add(fleet);

			var combat = Fight(CombatType.Assault, target, new Formation(fleet));

			var attacker = Assert.Single(combat.State.Attackers);
			Assert.True(attacker.IsDestroyed);
			Assert.Equal(2, combat.State.Defenders.Single().CountDestroyed);
			Assert.False(combat.State.CombatStructure.IsDestroyed);
			// Result is not fixed when the battle ends. Here it reads Inconclusive, and it reads
			// DefenderVictory once TotalDefenderXp is set to 10.
			Assert.Equal(CombatResultType.Inconclusive, combat.Result);
			combat.TotalDefenderXp = 10;
			Assert.Equal(CombatResultType.DefenderVictory, combat.Result);

			// A beaten attacker learns nothing of the defenders from its report.
			var copy = combat.GetCopyFor(AttackerId);
			Assert.Empty(copy.State.Defenders);
			Assert.Empty(copy.OriginalState.Defenders);
			// The defender's copy is the very same instance, so changes to it reach the original.
			Assert.Same(combat, combat.GetCopyFor(DefenderId));
		}

		[Fact]
		public void CombatReportSurvivesTheWire()
		{
			var world = CreateWorld(out var target, out var home);
			var fleet = new Fleet(home, UnitType.HeavyAssault, 10) { Id = 5 };
			world.Fleets.Add(fleet);
			// The report is built for the defender, which sets the role and header it still
			// carries after the round trip.
			var report = new CombatReportMessage(Fight(CombatType.Assault, target, new Formation(fleet)), DefenderId) { Id = 77 };

			// The round trip goes through AObject. The concrete AssaultInstance type, both states
			// and the per-round history must all come back.
			var received = Assert.IsType<CombatReportMessage>(AObject.FromBytes(AObject.ToBytes(report)));

			var combat = Assert.IsType<AssaultInstance>(received.Results);
			Assert.Equal(3, combat.State.Defenders.Single().CountDestroyed);
			// OriginalState keeps the garrison as it was before the fight, with all 3 defenders
			// standing.
			Assert.Equal(3, combat.OriginalState.Defenders.Single().CountRemaining);
			Assert.True(combat.State.CombatStructure.IsDestroyed);
			Assert.Equal(CombatRules.AssaultTotalRounds, combat.CombatHistory.Count);
			var engagement = combat.CombatHistory[0][0];
			Assert.Equal(CombatPhaseType.Engagement, engagement.Type);
			Assert.Equal(100, engagement.AttackerAttributes[Attrib.UNIT_OFFENSE_FIREPOWER]);
			Assert.Equal(0, engagement.Result.Defenders.Single().CountRemaining);
			Assert.Equal(PlayerCombatRole.Defender, received.GetRoleOf(DefenderId));
			Assert.Equal("Assault : Station destroyed", received.GetStringHeader());
		}

		[Fact]
		public void SuppressedDefendersHoldTheirFire()
		{
			var world = CreateWorld(out var target, out var home);
			var suppressors = new Fleet(home, UnitType.LightAssault, 1) { Id = 7 };
			var fleet = new Fleet(home, UnitType.HeavyAssault, 10) { Id = 5 };
			// The suppressing fleet is listed first in the formation, and the first phase of round
			// one is suppression.
			world.Fleets.AddRange(new[] { suppressors, fleet });

			var combat = Fight(CombatType.Assault, target, new Formation(suppressors, fleet));

			var firstRound = combat.CombatHistory[0];
			Assert.Equal(CombatPhaseType.Suppression, firstRound[0].Type);
			// The phase after suppression begins with all 3 defenders suppressed, and the
			// attackers end the battle with no damage received.
			Assert.Equal(3, firstRound[1].Beginning.Defenders.Single().CountSuppressed);
			Assert.Equal(3, combat.State.Defenders.Single().CountDestroyed);
			Assert.All(combat.State.Attackers, unit => Assert.Equal(0, unit.TotalDamageReceived));
		}

		[Fact]
		public void RaidOnAnUndefendedStationLootsWhatTheFleetCarries()
		{
			var world = CreateWorld(out var target, out var home);
			// With no garrison there is nothing to fight, so the raid records no combat rounds.
			target.SetGarrisonUnitCount(UnitType.LightDefense, 0);
			var fleet = new Fleet(home, UnitType.HeavyAssault, 10) { Id = 5 };
			world.Fleets.Add(fleet);

			var raid = Assert.IsType<RaidInstance>(Fight(CombatType.Raid, target, new Formation(fleet)));
			// ResourcesLooted is read only after UpdateLoot runs on the finished raid.
			raid.UpdateLoot();

			Assert.Empty(raid.CombatHistory);
			Assert.Equal(CombatResultType.AttackerVictory, raid.Result);
			Assert.Equal(0, raid.ResourcesLooted.Deuterium);
			// The 300 taken equals ten heavy assault ships at cargo 30 each, though the station
			// holds 950 in all; no deuterium and no cache are taken.
			Assert.Equal(300, raid.ResourcesLooted.Total);
			Assert.True(raid.ResourcesLooted.Metals > raid.ResourcesLooted.Crystals);
			Assert.Null(raid.CacheLooted);
			Assert.Equal("Raid : Victory", raid.GetStringHeaderFor(AttackerId));
			Assert.Equal("Raid : Total defeat", raid.GetStringHeaderFor(DefenderId));
		}
	}
}
