using Assets.Code.ClientModel.Handlers;
using GameServerStandIn;
using Prosper;
using Prosper.Board;
using Prosper.UI;
using Starborne.Client.Assets.Code.Systems.UI;
using Starborne.Client.Handlers;
using Starborne.WebCore.Common.ResponseModels;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The admin panel's grants, sent as its Produce button sends them for the selected station,
	/// answered by the game-server stand-in for a game master's session only.
	/// </summary>
	[Collection("Engine")]
	public class AdminTests
	{
		/// <summary>
		/// Types 500 metal into the panel and presses Produce with the capital's cell selected.
		/// </summary>
		private static void GrantMetal(GameServerFixture game)
		{
			// The panel as its prefab holds it: shown, its OnEnable would fill the ship dropdown
			// from the ship localization, which the shipped rules leave empty.
			var panel = PlaceholderPrefab.Create("AdminPanel", typeof(AdminPanel)).GetComponent<AdminPanel>();
			panel.ResetFields();
			MapLoader.Load();
			CellSelector.SelectCell(Cell.At(game.World.StationPosition));
			try
			{
				panel.MetalCount.text = "500";
				panel.Produce();
				game.Frames();
			}
			finally
			{
				CellSelector.DeselectCell();
			}
		}

		private static double CapitalMetal
		{
			get { return StationHandler.Instance.GetStation(World.StationId).ResourceHandler.ResourcesLastUpdated[ResourceType.Metal]; }
		}

		[Theory]
		[InlineData(RoleType.GAME_MASTER, 500)]
		[InlineData(RoleType.PLAYER, 0)]
		public void OnlyAGameMastersGrantReachesTheSelectedStation(RoleType role, int granted)
		{
			using (var game = new GameServerFixture(role))
			{
				var metal = CapitalMetal;

				GrantMetal(game);

				Assert.Equal(metal + granted, CapitalMetal);
				Assert.Equal(metal + granted, game.World.StationResources.Metals);
			}
		}
	}
}
