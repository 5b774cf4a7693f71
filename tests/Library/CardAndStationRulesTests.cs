/*
 * Checks the shared library's station, card, fleet and claim rules against small rule sets built
 * in memory. The constructor loads the shipped rules, installs handlers that report no outposts,
 * stations or empires, and then replaces the station rules and card list with ones deserialized
 * from the JSON constants below. Each test builds stations, fleets, players or claim sources
 * against those rules and reads the results through the static rule classes and managers. Every
 * expected number comes from the JSON values, so a test's figures have to change whenever the JSON
 * does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.Commons.Entities;
using Prosper.Commons.Managers;
using Prosper.Commons.Managers.Handlers;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.Managers;
using Prosper.Serialization;
using Starborne.Commons.Events;
using Starborne.GameRules.Structures;
using Starborne.GameRules.Units;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using Starborne.Shared.Commons.Managers.Handlers;
using Xunit;

namespace Tests.Library
{
	/// <summary>
	/// The rules are process-wide, so every test here loads the shipped rules and, over them, the
	/// same small station and card rules the way the client's RuleSetHandler does; they run one
	/// after the other in this class.
	/// </summary>
	public class CardAndStationRulesTests
	{
		/// <summary>
		/// Each slot's Index names a slot that a test fills, and RequiredCardId ties that slot to a
		/// card in CardsJson: slot 10001 takes card 7 and slot 10002 takes card 8.
		/// </summary>
		private const string StationRulesJson = @"{
			""MaxLevel"": 3,
			""ExpansionPointCost"": 2,
			""BuildingSlotsPerLevel"": [2, 4, 6, 8],
			""LevelThresholds"": [100, 250, 500],
			""Recipes"": [ { ""metals"": 100 }, { ""metals"": 200, ""gas"": 50 } ],
			""Stats"": [ { ""TargetAttribute"": ""STAT_SCANSTR"", ""Base"": 10, ""CalculationMethod"": ""UnmodifiedBase"" } ],
			""CardSlotConfiguration"": [
				{ ""$type"": ""StationModuleSlot"", ""Index"": ""StationModule_10001"", ""RequiredCardId"": 7 },
				{ ""$type"": ""StationModuleSlot"", ""Index"": ""StationModule_10002"", ""RequiredCardId"": 8 }
			]
		}";

		/// <summary>
		/// Card 7 gives a flat +5 and a +50% to scan strength, the percentage only from level 1.
		/// Card 8 lasts one millisecond and needs level 2. Card 9 breaks down for 30 prestige. Card
		/// 10 adds 5 speed only under Raid.
		/// </summary>
		private const string CardsJson = @"[
			{ ""ID"": 7, ""Type"": ""Module"",
			  ""Effects"": [
				{ ""Target"": ""Station"", ""Range"": ""Local"", ""Type"": ""Modifier"", ""TargetAttribute"": ""STAT_SCANSTR"", ""Modifier"": 5 },
				{ ""Target"": ""Station"", ""Range"": ""Local"", ""Type"": ""PercentageModifier"", ""TargetAttribute"": ""STAT_SCANSTR"", ""Modifier"": 0.5,
				  ""Conditions"": [ { ""$type"": ""LevelCondition"", ""Type"": ""GreaterOrEqual"", ""Level"": 1 } ] } ] },
			{ ""ID"": 8, ""Type"": ""Module"", ""DurationTime"": ""00:00:00.001"",
			  ""Restrictions"": [ { ""$type"": ""MinimumLevel"", ""Level"": 2 } ] },
			{ ""ID"": 9, ""Type"": ""Commodity"", ""Breakdown"": { ""$type"": ""PrestigeGiver"", ""Prestige"": 30 } },
			{ ""ID"": 10, ""Type"": ""Attachment"",
			  ""Effects"": [
				{ ""Type"": ""Modifier"", ""TargetAttribute"": ""UNIT_SPD"", ""Modifier"": 5,
				  ""Conditions"": [ { ""$type"": ""OperationCondition"", ""AcceptedTypes"": [ ""Raid"" ] } ] } ] }
		]";

		public CardAndStationRulesTests()
		{
			ShippedRules.Load();
			// The empty handlers keep any manager lookups made while stats or restrictions are
			// worked out from failing or reaching real game data.
			OutpostManager.AssignHandler(new NoOutposts());
			StationManager.AssignHandler(new NoStations());
			EmpireManager.AssignHandler(new NoEmpires());

			// TypeNameHandling.All makes Json.NET read the $type on each slot entry. The binder is
			// given a pattern with a {0} place and the slots namespace and assembly, because the
			// JSON uses short names such as StationModuleSlot.
			var stationSettings = new JsonSerializerSettings
			{
				TypeNameHandling = TypeNameHandling.All,
				Binder = new ConditionalNameBinder("Starborne.Shared.Commons.Attributes.Cards.Slots.{0}, Starborne.Client.Libraries")
			};
			StationRules.Initialize(JsonConvert.DeserializeObject<StationRuleDefinitions>(StationRulesJson, stationSettings));

			// Auto reads $type only where the JSON gives one: on conditions, restrictions and the
			// breakdown. The card list and the effects are read as their declared types.
			var cardSettings = new JsonSerializerSettings
			{
				TypeNameHandling = TypeNameHandling.Auto,
				Binder = new ConditionalNameBinder("Prosper.Attributes.RestrictionsConditions.{0}, Starborne.Client.Libraries")
			};
			CardHandler.Init(JsonConvert.DeserializeObject<List<Card>>(CardsJson, cardSettings));
		}

		[Fact]
		public void StationRulesReadFromJsonGiveSlotsRecipesAndLevels()
		{
			var slot = Assert.IsType<StationModuleSlot>(StationRules.Current.CardSlotConfiguration[CardSlotIndex.StationModule_10002]);
			Assert.Equal(8, slot.RequiredCardId);
			// The recipe list is indexed from level 0, so level 1 reads the second recipe, where
			// 200 and 50 become the second and third resource values.
			Assert.Equal(new DynamicResource(0, 200, 50, 0), StationRules.GetRecipe(1).GetResourceCost());
			// Levels past the last recipe read the last one.
			Assert.Equal(new DynamicResource(0, 200, 50, 0), StationRules.GetRecipe(3).GetResourceCost());
			// BuildingSlotsPerLevel [2, 4, 6, 8] is indexed by level, so level 2 gives 6.
			Assert.Equal(6, StationRules.Current.BuildingSlotsPerLevel[2]);
			// UnmodifiedBase keeps the base of 10 at any level.
			Assert.Equal(10, StationRules.GetAttribute(Attrib.STAT_SCANSTR, 2));
		}

		[Fact]
		public void EffectiveLevelFollowsThresholdsScaledByTheModifierUpToMaxLevel()
		{
			// Thresholds are 100, 250 and 500. A score of 99 passes none, so it is level 0, and
			// 300 passes two, so it is level 2. With modifier 2 the thresholds become 200, 500 and
			// 1000, so 300 gives level 1. Any score past the last threshold stops at MaxLevel 3.
			Assert.Equal(0, StationRules.CalculateEffectiveLevel(99, 1));
			Assert.Equal(2, StationRules.CalculateEffectiveLevel(300, 1));
			Assert.Equal(1, StationRules.CalculateEffectiveLevel(300, 2));
			Assert.Equal(3, StationRules.CalculateEffectiveLevel(10000, 1));
			// The threshold for level 2 is 250, and the modifier of 2 scales it to 500.
			Assert.Equal(500, StationRules.GetNextLevelThreshold(1, 2));
		}

		[Fact]
		public void StationStatsAddTheAttachedCardsEffectsWhoseConditionsHold()
		{
			var station = new Station();
			// Slot 10001 requires card 7, so this card fits there.
			station.Cards.AddCard(CardHandler.GetCardWithId(7), (int)CardSlotIndex.StationModule_10001);

			// Level 0: base 10 plus the flat 5; the percentage needs level 1.
			Assert.Equal(15, station.Stats[Attrib.STAT_SCANSTR]);

			station.SetLevel(1);
			// The result of 20 shows the 50% applies to the base 10 (10 + 5 + 5). Applied to the
			// running 15 it would give 22.5.
			Assert.Equal(20, station.Stats[Attrib.STAT_SCANSTR]);
		}

		[Fact]
		public void ExtractedModifiersRaiseAValueByAMultiplierEffectAsTheStatsDo()
		{
			var effect = new Effect { Type = EffectType.Multiplier, TargetAttribute = Attrib.PROD_SPG, Modifier = 0.5 };

			// The indexer takes an attribute and a starting value. A multiplier of 0.5 adds half
			// the value, so 100 becomes 150.
			var mods = StatModifiers.ExtractModifiers(new[] { effect }, Attrib.PROD_SPG);

			Assert.Equal(150, mods[Attrib.PROD_SPG, 100]);
			// The extension path through GetModifier and GetModified must agree with
			// ExtractModifiers for the same effect.
			Assert.Equal(new[] { effect }.GetModifier(Attrib.PROD_SPG).GetModified(100), mods[Attrib.PROD_SPG, 100]);
		}

		[Fact]
		public void CardRestrictionsFailBelowTheMinimumLevelAndPassAtIt()
		{
			var station = new Station();
			var card = CardHandler.GetCardWithId(8);
			// This confirms that the binder turned the JSON restriction into the MinimumLevel
			// type.
			Assert.IsType<MinimumLevel>(card.Restrictions.Single());

			station.SetLevel(1);
			// Level 1 is below card 8's minimum of 2.
			Assert.False(station.Cards.IsValid(card, (int)CardSlotIndex.StationModule_10002));

			station.SetLevel(2);
			Assert.True(station.Cards.IsValid(card, (int)CardSlotIndex.StationModule_10002));
			// The right level does not make a card fit another card's slot.
			Assert.False(station.Cards.IsValid(card, (int)CardSlotIndex.StationModule_10001));
		}

		[Fact]
		public void ATimedCardExpiresAndIsNoLongerValidInItsSlot()
		{
			var station = new Station();
			station.SetLevel(2);
			// AddCard returns the attached card with card 8's one-millisecond duration.
			var attached = station.Cards.AddCard(CardHandler.GetCardWithId(8), (int)CardSlotIndex.StationModule_10002);
			var lasting = new AttachedCard(8, TimeSpan.FromHours(1), (int)CardSlotIndex.StationModule_10002);

			// The 20 ms sleep is well past the one-millisecond duration.
			Thread.Sleep(20);

			Assert.True(attached.HasExpired);
			// Remaining stops at zero rather than going negative, and Progress stops at 1.
			Assert.Equal(TimeSpan.Zero, attached.Remaining);
			Assert.Equal(1, attached.Progress);
			Assert.False(station.Cards.IsValid(attached));

			Assert.False(lasting.HasExpired);
			Assert.True(lasting.Remaining > TimeSpan.FromMinutes(59));
			// A zero duration means the card never expires.
			Assert.False(new AttachedCard(7, TimeSpan.Zero, 0).HasExpired);
		}

		[Fact]
		public void AFleetCardsOperationEffectAppliesOnlyOnThatOperationOrCombat()
		{
			// One unit with speed 10, no level progression and no slots, so card 10's effect is
			// the only change to speed.
			UnitRules.Initialize(new UnitRuleDefinitions
			{
				Units = new List<UnitDefinition> { new UnitDefinition { Stats = new Dictionary<Attrib, double> { { Attrib.UNIT_SPD, 10 } } } },
				StatProgression = new List<LevelledEffect>(),
				CardSlotConfiguration = new ICardSlot[0]
			});
			var fleet = new Fleet();
			// The attachment is given a zero duration so it stays in effect for the whole test.
			fleet.AttachedCardsBySlot.Add(CardSlotIndex.Engineering, new AttachedCard(10, TimeSpan.Zero, (int)CardSlotIndex.Engineering));
			var stats = new FleetStats(fleet);

			Assert.Equal(10, stats[Attrib.UNIT_SPD]);
			stats.Context.MovementContext = new MovementContext(MovementType.Raid);
			// Raid movement meets the OperationCondition, so speed is 10 + 5.
			Assert.Equal(15, stats[Attrib.UNIT_SPD]);
			stats.Context.MovementContext = new MovementContext(MovementType.Assault);
			Assert.Equal(10, stats[Attrib.UNIT_SPD]);
			stats.Context.MovementContext = new CombatContext(CombatType.Raid);
			// A Raid combat context meets the same condition as Raid movement.
			Assert.Equal(15, stats[Attrib.UNIT_SPD]);
		}

		[Fact]
		public void BreakingDownACardGivesItsPrestigeOncePerCopy()
		{
			var player = new Player();
			var card = CardHandler.GetCardWithId(9);
			// One copy only, so a second breakdown has nothing left to use.
			player.Inventory.AddCard(card, 1);

			Assert.True(player.BreakDown(card, new PrestigeReceiver(player)));
			Assert.Equal(30, player.Prestige);
			Assert.Equal(0, player.Inventory.GetCardCount(9));
			// A breakdown with no copy returns false and leaves prestige at 30.
			Assert.False(player.BreakDown(card, new PrestigeReceiver(player)));
			Assert.Equal(30, player.Prestige);
		}

		[Fact]
		public void TheStrongestClaimOwnsAHexAndAStructuresOwnHexCannotBeDropped()
		{
			var a = new Player { Id = 1 };
			var b = new Player { Id = 2 };
			var claims = new Claims();
			// Player a claims from (0,0) with radius 2 and strength 3. Player b claims from (4,0)
			// with radius 2 and strength 5.
			claims.Add(new ClaimProvider(new Source(new HexIndex(0, 0), a, 2, 3)));
			claims.Add(new ClaimProvider(new Source(new HexIndex(4, 0), b, 2, 5)));
			ClaimManager.AssignHandler(claims);
			try
			{
				// The test expects a to own (1,0), which b's claim does not reach, while at (2,0)
				// both claims reach and b's strength of 5 beats a's 3.
				Assert.Equal(a.Id, ClaimManager.At(new HexIndex(1, 0)).OwnerId());
				Assert.Equal(b.Id, ClaimManager.At(new HexIndex(2, 0)).OwnerId());
				Assert.False(ClaimManager.At(new HexIndex(9, 0)).HasClaimants());

				// A source's own hex takes STRUCTURE_CLAIM_VALUE instead of the source's strength,
				// and it cannot be dropped.
				var home = ClaimManager.At(new HexIndex(0, 0));
				Assert.Equal(ClaimProvider.STRUCTURE_CLAIM_VALUE, home.StrengthOf(a));
				Assert.False(home.IsDroppableBy(a));
				Assert.True(ClaimManager.At(new HexIndex(1, 0)).IsDroppableBy(a));

				// A provider sent again for the same origin replaces the old one.
				claims.Add(new ClaimProvider(new Source(new HexIndex(0, 0), a, 2, 9)));
				// The re-sent strength of 9 now beats b's 5 at (2,0), and the provider count stays
				// at 2.
				Assert.Equal(a.Id, ClaimManager.At(new HexIndex(2, 0)).OwnerId());
				Assert.Equal(2, ClaimManager.AllProviders().Count());
			}
			finally
			{
				// The handler is released even when an assertion fails, so these claims do not
				// stay assigned for later tests.
				ClaimManager.ReleaseHandler(claims);
			}
		}

		/// <summary>
		/// Makes the protected AddClaim callable from the test and discards log output.
		/// </summary>
		private class Claims : AClaimHandler
		{
			public override void Log(params string[] messages) { }
			public void Add(ClaimProvider claim) { AddClaim(claim); }
		}

		/// <summary>
		/// A claim source with fixed position, owner, radius and strength, set once in the
		/// constructor.
		/// </summary>
		private class Source : IClaimProvider
		{
			public Source(HexIndex position, Player owner, int radius, double strength)
			{
				Position = position;
				Owner = owner;
				ClaimRadius = radius;
				ClaimStrength = strength;
			}

			public HexIndex Position { get; private set; }
			public Player Owner { get; private set; }
			public int ClaimRadius { get; private set; }
			public double ClaimStrength { get; private set; }
		}

		/// <summary>
		/// Every lookup returns null or an empty sequence.
		/// </summary>
		private class NoOutposts : IOutpostHandler
		{
			public OutpostIndexHandler IndexHandler { get; set; }
			public Outpost WithId(int id) { return null; }
			public Outpost At(HexIndex pos) { return null; }
			public IEnumerable<T> All<T>() where T : Outpost { return Enumerable.Empty<T>(); }
			public IEnumerable<Outpost> For(Station station) { return Enumerable.Empty<Outpost>(); }
		}

		private class NoStations : IStationHandler
		{
			public IEnumerable<Station> GetStations() { return Enumerable.Empty<Station>(); }
			public IEnumerable<Station> GetRuledBy(int empireId) { return Enumerable.Empty<Station>(); }
			public Station GetStation(int id) { return null; }
			public Station At(HexIndex position) { return null; }
		}

		private class NoEmpires : IEmpireHandler
		{
			public Empire Get(int id) { return null; }
			public Empire GetByOwner(Player ruler) { return null; }
			public Empire GetByOwner(short playerId) { return null; }
		}
	}
}
