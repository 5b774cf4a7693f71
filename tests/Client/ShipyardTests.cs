using System.Linq;
using Assets.Code.ClientModel.Handlers;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts;
using Example;
using GameServerStandIn;
using Prosper;
using Prosper.Board;
using Prosper.UI;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.Client.Handlers;
using Starborne.Client.UI_Resources.UI_Scripts.Panels.ShipyardPanel;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The shipyard panel as its button opens it for the selected capital: its list of producible
	/// ships and its Produce button, answered by the game-server stand-in.
	/// </summary>
	[Collection("Engine")]
	public class ShipyardTests
	{
		[Fact]
		public void TheShipyardListsTheProducibleShipsAndItsProduceButtonFillsTheGarrison()
		{
			using (var game = new GameServerFixture())
			{
				// The boot scene's UI and panel managers, bundle loader and image handler, the game
				// scene's ship preview, stat texts and panels.
				var ui = Scenes.Root("UI_Manager", typeof(UI_Manager));
				// The colour scheme asset's two swatches a list entry is coloured with.
				var scheme = ui.GetComponent<UI_Manager>().DefaultColorScheme = ScriptableObject.CreateInstance<ColorScheme>();
				scheme.Primary = ScriptableObject.CreateInstance<ColorSwatch>();
				scheme.Negative = ScriptableObject.CreateInstance<ColorSwatch>();
				var manager = new GameObject("UI_PanelManager", typeof(UI_PanelManager));
				var stats = new GameObject("UnitStringHelper", typeof(UnitStringHelper));
				stats.GetComponent<UnitStringHelper>().ShipyardAttributes = new[] { Attrib.UNIT_HP };
				var scenePanels = Scenes.ScenePanels();
				var canvas = scenePanels.SortingLayerTransforms[0].transform.parent.gameObject;
				// The list entry prefab the shipyard's prefab names, which the blank placeholder lacks.
				var shipyardPrefab = scenePanels.PanelPrefabs.Select(p => p.Prefab.GetComponent<ShipyardPanel>()).Single(p => p);
				shipyardPrefab.ProducableUnitPrefab = PlaceholderPrefab.Create("ProducableUnit", typeof(ProducableUnitModule));
				var scene = new[]
				{
					ui, manager, new GameObject("AssetBundleLoader", typeof(AssetBundleLoader)), new GameObject("UIImageHandler", typeof(UIImageHandler)),
					Scenes.Root("ViewShipScene", typeof(ViewShipScene)), stats, canvas, scenePanels.gameObject,
				};
				game.WithCapitalSelected(() =>
				{
					UI_PanelManager.Instance.ToggleShipyardPanel();
					game.Frames();
					var panel = canvas.GetComponentInChildren<ShipyardPanel>();
					var listed = panel.ProducableUnitContainer.GetComponentsInChildren<ProducableUnitModule>();
					// As a list entry's button and the detail's count field and Produce button call them.
					var scout = listed.Single(module => module.Data == UnitType.Scout);
					scout.Select();
					var detail = panel.ProducableUnitDetailModule;
					detail.UnitCount.text = "4";
					detail.CountInputChanged();
					detail.ProduceUnit();
					game.Frames();

					Assert.Equal(new[] { UnitType.LightAssault, UnitType.LightDefense, UnitType.HeavyAssault, UnitType.HeavyDefense, UnitType.Dreadnought, UnitType.Carrier, UnitType.Bomber, UnitType.Industrial, UnitType.Scout },
						listed.Select(module => module.Data).OrderBy(type => type));
					Assert.Equal("<size=-4>Seeker</size>\nScout", scout.TypeName.text);
					Assert.Equal(4, StationHandler.Instance.GetStation(World.StationId).Garrison.GetUnit(UnitType.Scout).Count);
				}, scene);
			}
		}
	}
}
