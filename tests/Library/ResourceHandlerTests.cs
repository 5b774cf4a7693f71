/*
 * Tests that ResourceHandler clamps each resource between zero and its capacity, and that raising
 * the capacity later does not credit growth for time already spent at the old cap.
 */
using Prosper;
using Prosper.GamePieces.Structures;
using Xunit;

namespace Tests.Library
{
	public class ResourceHandlerTests
	{
		[Fact]
		public void AdditionsStopAtTheCapacityAndWithdrawalsAtZero()
		{
			var handler = new ResourceHandler(new DynamicResource(0, 90, 10, 0), DynamicResource.None, 100);

			// Metals reach 90 + 20 = 110 and are clamped to 100, while gases stay at 10.
			handler.Modify(new DynamicResource(0, 20, 0, 0));
			Assert.Equal(100, handler.ResourcesNow.Metals);
			Assert.Equal(10, handler.ResourcesNow.Gases);

			// Metals 100 - 150 are clamped to 0, and gases become 10 - 4 = 6 independently.
			handler.Modify(new DynamicResource(0, -150, -4, 0));
			Assert.Equal(0, handler.ResourcesNow.Metals);
			Assert.Equal(6, handler.ResourcesNow.Gases);
		}

		[Fact]
		public void ARaisedCapacityGrantsNothingOfTheTimeSpentAtTheOldCap()
		{
			var handler = new ResourceHandler(new DynamicResource(0, 100, 0, 0), new DynamicResource(0, 10, 0, 0), 100);
			handler.TimeLastUpdated = handler.TimeLastUpdated.AddHours(-5);

			// Five hours at 10 per hour would give 150; the test requires the stored 100 to stay.
			handler.SetCapacity(200);

			Assert.Equal(100, handler.ResourcesNow.Metals, 1);
		}
	}
}
