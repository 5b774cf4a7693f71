/*
 * Tests how achievement progress moves through the trigger types. A PlayerAchievement wraps an
 * Achievement's trigger list, and UpdateProgress passes it one action at a time. The tests expect
 * true only when that action moved progress, with Complete and Claim following once every trigger
 * is done. Other tests call a single trigger's Trigger directly to pin its counting rule. The
 * rules covered are summing units, keeping the best single battle, reading rank changes of one
 * category, and counting completed children.
 */
using System.Collections.Generic;
using Prosper;
using Starborne.Achievements;
using Starborne.Achievements.Actions;
using Starborne.Achievements.Triggers;
using Starborne.Commons.ClientObjects.Rankings;
using Xunit;

namespace Tests.Library
{
	public class AchievementTests
	{
		private static PlayerAchievement Start(params AAchievementTrigger[] triggers)
		{
			var achievement = new Achievement { Id = 7, Triggers = new List<AAchievementTrigger>(triggers) };
			return new PlayerAchievement(3, achievement);
		}

		[Fact]
		public void ProducingShipsOfTheTypeProgressesAndCompletesTheAchievement()
		{
			// Target of 5 bombers: 3 delivered count, the scout delivery is ignored, then 4 more
			// from production would make 7 but progress stops at 5.
			var player = Start(new ProduceUnitOfType(1, UnitType.Bomber, 5));

			Assert.True(player.UpdateProgress(new UnitsDelivered { Type = UnitType.Bomber, Amount = 3 }, null));
			Assert.False(player.Complete);
			Assert.False(player.UpdateProgress(new UnitsDelivered { Type = UnitType.Scout, Amount = 9 }, null));
			Assert.Equal(3, player.GetProgressedSteps());

			Assert.True(player.UpdateProgress(new UnitProductionCompleted { Type = UnitType.Bomber, Amount = 4 }, null));
			Assert.True(player.Complete);
			Assert.Equal(5, player.GetProgressedSteps());
			// A completed achievement can be claimed once; the second Claim returns false.
			Assert.True(player.Claim());
			Assert.False(player.Claim());
		}

		[Fact]
		public void SingleBattleDamageCountsTheBestBattleOnly()
		{
			// Goal of 50 damage in one battle: progress is the best single attack so far, so 30
			// then 20 leaves 30, and defending damage never counts.
			var trigger = new DealDamageAsAttacker(1, 50);

			Assert.True(trigger.Trigger(new StationAttacked { DamageDone = 30 }, null));
			Assert.False(trigger.Trigger(new StationAttacked { DamageDone = 20 }, null));
			Assert.False(trigger.Trigger(new StationDefended { DamageDone = 80 }, null));
			Assert.Equal(30, trigger.Progress);

			// A 60-damage attack completes the trigger, with progress capped at the goal of 50.
			Assert.True(trigger.Trigger(new StationAttacked { DamageDone = 60 }, null));
			Assert.True(trigger.Completed);
			Assert.Equal(50, trigger.Progress);
		}

		[Fact]
		public void RankingTriggersReadOnlyTheirCategoryAndClimbs()
		{
			// Triggers: reach rank 10 in Missions (index 0) and climb 5 places in Missions (index
			// 1).
			var player = Start(new ReachRankInCategory(1, 10, RankingCategory.Missions), new MoveUpInRankingCategory(2, 5, RankingCategory.Missions));

			// A Loot change is ignored even though it jumps from 40 to 2.
			Assert.False(player.UpdateProgress(new RankingChanged { Category = RankingCategory.Loot, OldPosition = 40, NewPosition = 2 }, null));
			// Entering the ranking at 30 from 0 is neither a climb nor a top-10 rank.
			Assert.False(player.UpdateProgress(new RankingChanged { Category = RankingCategory.Missions, OldPosition = 0, NewPosition = 30 }, null));
			// Going from 30 to 12 climbs 18 places and completes the climb trigger, but 12 is
			// still outside rank 10.
			Assert.True(player.UpdateProgress(new RankingChanged { Category = RankingCategory.Missions, OldPosition = 30, NewPosition = 12 }, null));
			Assert.True(player.Triggers[1].Completed);
			Assert.False(player.Triggers[0].Completed);

			// Reaching rank 9 completes the rank trigger and, with it, the whole achievement.
			Assert.True(player.UpdateProgress(new RankingChanged { Category = RankingCategory.Missions, OldPosition = 12, NewPosition = 9 }, null));
			Assert.True(player.Complete);
		}

		[Fact]
		public void OneOfManyCountsWhenAnyChildCompletesInOneAction()
		{
			// Goal of 2 completed children, each child needing one action: leaving completes one,
			// chatting matches neither, joining completes the second.
			var combined = new OneOfMany(1, 2, new List<AAchievementTrigger> { new JoinAlliance(1, 1), new LeaveAlliance(2, 1) });

			Assert.True(combined.Trigger(new AllianceLeft(), null));
			Assert.Equal(1, combined.Progress);
			Assert.False(combined.Trigger(new ChatAction(), null));
			Assert.True(combined.Trigger(new AllianceJoined(), null));
			Assert.True(combined.Completed);
		}
	}
}
