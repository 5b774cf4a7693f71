/*
 * Tests timed entities and requests against a game clock that a test moves forward by raising a
 * shift. Each test assigns its clock to StarTime and releases it in finally, so a failed assert
 * cannot leave the static clock set for other tests.
 */
using System;
using Starborne.Commons;
using Starborne.Commons.ClientObjects.Requests;
using Starborne.Shared.Commons.Entities.Events;
using Xunit;

namespace Tests.Library
{
	public class GameTimeTests
	{
		/// <summary>A game clock running a set span ahead of the machine's clock.</summary>
		private sealed class ShiftedClock : ITimeProvider
		{
			public TimeSpan Shift;
			/// <summary>
			/// Game time is the machine's UTC time plus Shift, so raising Shift moves game time
			/// forward without waiting.
			/// </summary>
			public DateTime GetCurrentTime() { return DateTime.UtcNow + Shift; }
			public DateTime GetTimeAtTick(long tick) { return new DateTime(tick, DateTimeKind.Utc); }
		}

		private sealed class Countdown : ATimedEntity<int> { }

		private sealed class Order : ATimedRequest
		{
			public Order(long durationInMilliseconds) : base(durationInMilliseconds) { }
		}

		[Fact]
		public void TimedEntityCountsDownOnTheAssignedGameClock()
		{
			var clock = new ShiftedClock();
			StarTime.AssignProvider(clock);
			try
			{
				var entity = new Countdown { TotalDuration = TimeSpan.FromHours(3), DateCreated = StarTime.Now };
				clock.Shift = TimeSpan.FromHours(1);
				// Three hours in total with one hour gone leaves about 120 minutes; the range
				// allows for real time passing during the test.
				Assert.InRange(entity.TimeLeft.TotalMinutes, 119, 120);
				Assert.False(entity.IsDone);

				clock.Shift = TimeSpan.FromHours(4);
				Assert.True(entity.IsDone);
				// Four hours into a three-hour span, Progress is 4/3, so it is not held at 1.
				Assert.InRange(entity.Progress, 1.33f, 1.34f);
			}
			finally
			{
				StarTime.ReleaseProvider(clock);
			}
		}

		[Fact]
		public void RequestKeepsItsFullDurationUntilStartedThenRunsDownToZero()
		{
			var clock = new ShiftedClock();
			StarTime.AssignProvider(clock);
			try
			{
				var order = new Order(30 * 60 * 1000);
				clock.Shift = TimeSpan.FromHours(2);
				// Two hours pass before the start, yet all 30 minutes remain. Only after
				// UpdateTicksStarted does it count down: to 20 after 10 minutes, then to zero and
				// not below after another hour.
				Assert.InRange(order.TimeLeft.TotalMinutes, 29.9, 30);

				order.UpdateTicksStarted(StarTime.Now);
				clock.Shift += TimeSpan.FromMinutes(10);
				Assert.InRange(order.TimeLeft.TotalMinutes, 19.9, 20);

				clock.Shift += TimeSpan.FromHours(1);
				Assert.Equal(TimeSpan.Zero, order.TimeLeft);
			}
			finally
			{
				StarTime.ReleaseProvider(clock);
			}
		}
	}
}
