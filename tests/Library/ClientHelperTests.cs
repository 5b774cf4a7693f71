/*
 * Unit tests for library helpers: the station check on outpost types, a RemoveAll overload that
 * passes each removed item to a callback, SmartList enumeration while slots are freed, and an
 * empty FastAccessStringTable. Each test builds its own data and shares no state.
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
			// The Outpost structure type, cast to an outpost type, is not a station.
			Assert.False(((OutpostType)StructureType.Outpost).IsStation());
		}

		[Fact]
		public void RemoveAllDisposesOnlyTheRemovedItems()
		{
			var list = new List<int> { 1, 2, 3, 4 };
			var disposed = new List<int>();
			// Only 2 and 4 match the predicate, so two items are counted and passed to the
			// callback in list order.
			Assert.Equal(2, list.RemoveAll(x => x % 2 == 0, disposed.Add));
			Assert.Equal(new[] { 1, 3 }, list);
			Assert.Equal(new[] { 2, 4 }, disposed);
		}

		[Fact]
		public void ASmartListEnumeratesItsItemsPastFreedSlots()
		{
			var list = new SmartList<string>();
			foreach (var name in new[] { "a", "b", "c", "d" })
				list.Add(name);
			// Freeing the slot of "b" before the loop starts checks that enumeration steps over
			// freed slots.
			list.RemoveAt(1);

			var seen = new List<string>();
			foreach (var name in list)
			{
				seen.Add(name);
				// Removing index 2 ("c") mid-loop, after "a" is read, must not throw, and "c" is
				// then skipped.
				if (name == "a")
					list.RemoveAt(2);
			}

			Assert.Equal(new[] { "a", "d" }, seen);
		}

		[Fact]
		public void AStringTableMadeFromNothingHoldsNoEntry()
		{
			var table = new FastAccessStringTable(new int[0], new string[0], 0);

			Assert.Equal(0, table.Count);
			Assert.False(table.ContainsKey(0));
		}
	}
}
