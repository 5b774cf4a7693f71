// Part of the game-server stand-in: the account's commander pack, the pack its store offers sell
// and its account tab shows (GetCommanderPackUsed): a name, a text, the icon type the client draws
// it with and the cards it holds, drawn from the server's cards (its rules' CARDS.json) when first
// asked for; an account without a pack is told so. The stand-in keeps no loot tables, so the pack
// holds no caches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Entities.GlobalInventory;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// How many cards a commander pack holds.
		/// </summary>
		public const int CommanderPackCardCount = 2;

		/// <summary>
		/// The commander pack the account has, which its purchases buy; null for an account with
		/// none. Cards not given are drawn when the pack is first asked for.
		/// </summary>
		public GlobalInventoryCommanderPack CommanderPack { get; set; } = new GlobalInventoryCommanderPack
		{
			Id = 1,
			Name = "Commander Pack",
			Description = "Cards for a new commander.",
			IconType = 1,
			Cost = 1,
			CacheIds = new List<int>(),
			VanityTableIds = new List<int>(),
			VanityItemIds = new List<string>()
		};

		/// <summary>
		/// The account's commander pack with the caches it holds, or null when it has none.
		/// </summary>
		public CommanderPackViewModel CommanderPackUsed()
		{
			if (CommanderPack == null)
			{
				return null;
			}
			if (CommanderPack.CardIds == null)
			{
				var shipped = JArray.Parse(File.ReadAllText(Path.Combine(RulesFolder, "CARDS.json"))).Select(card => (int)card["ID"]).ToList();
				var random = new Random();
				CommanderPack.CardIds = Enumerable.Range(0, CommanderPackCardCount).Select(i => shipped[random.Next(shipped.Count)]).ToList();
			}
			return new CommanderPackViewModel(CommanderPack, new List<ACache>());
		}
	}
}
