/*
 * Pins down two helper extensions: which outpost type values IsStation accepts, and a RemoveAll
 * overload that also hands every removed item to a callback.
 */
using System.Collections.Generic;
using DravaRix;
using Prosper.Entities.Outposts;
using Prosper.GamePieces.Structures;
using Xunit;

namespace Tests.Library
{
	public class ClientHelperTests
	{
		[Fact]
		public void OnlyStationVersionsCountAsStations()
		{
			Assert.True(((OutpostType)StructureType.Station).IsStation());
			Assert.True(((OutpostType)StructureType.StationVersion3).IsStation());
			Assert.False(OutpostType.TradePost.IsStation());
			Assert.False(((OutpostType)StructureType.Outpost).IsStation());
		}

		[Fact]
		public void RemoveAllDisposesOnlyTheRemovedItems()
		{
			var list = new List<int> { 1, 2, 3, 4 };
			var disposed = new List<int>();
			// The even values 2 and 4 match, so the count is 2 and the callback receives them in
			// list order.
			Assert.Equal(2, list.RemoveAll(x => x % 2 == 0, disposed.Add));
			Assert.Equal(new[] { 1, 3 }, list);
			Assert.Equal(new[] { 2, 4 }, disposed);
		}
	}
}
