// Part of the game-server stand-in: the account's commander pack, the pack its store offers sell
// and its account tab shows (GetCommanderPackUsed): a name, a text, the icon type the client draws
// it with and the cards it holds; the stand-in keeps no loot tables, so it holds no caches.
using System.Collections.Generic;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Entities.GlobalInventory;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// The commander pack the account's purchases buy, with the caches it holds.
		/// </summary>
		public CommanderPackViewModel CommanderPackUsed()
		{
			var pack = new GlobalInventoryCommanderPack
			{
				Id = 1,
				Name = "Commander Pack",
				Description = "Two salvage crates for a new commander.",
				IconType = 1,
				Cost = 1,
				CardIds = new List<int> { 101, 101 },
				CacheIds = new List<int>(),
				VanityTableIds = new List<int>(),
				VanityItemIds = new List<string>()
			};
			return new CommanderPackViewModel(pack, new List<ACache>());
		}
	}
}
