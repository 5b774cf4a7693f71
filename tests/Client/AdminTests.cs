using System.Linq;
using Assets.Code.ClientModel.Handlers;
using Assets.UI_Resources.UI_Scripts;
using Example;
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
			// The game scene's panel manager and panels; the admin button toggles the panel on.
			var manager = new GameObject("UI_PanelManager", typeof(UI_PanelManager));
			var scenePanels = Scenes.ScenePanels();
			var canvas = scenePanels.SortingLayerTransforms[0].transform.parent.gameObject;
			game.WithCapitalSelected(() =>
			{
				UI_PanelManager.Instance.ToggleAdminPanel();
				game.Frames();
				var panel = canvas.GetComponentInChildren<AdminPanel>();
				panel.MetalCount.text = "500";
				panel.Produce();
				game.Frames();
			}, manager, canvas, scenePanels.gameObject);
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
