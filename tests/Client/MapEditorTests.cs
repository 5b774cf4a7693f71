using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Code.ClientModel.Handlers;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Renderers.CellColor;
using Assets.Code.MapEditor;
using Assets.Code.MapEditor.Painters;
using Assets.Code.MapEditor.Templates;
using Assets.Code.MapEditor.Utilities;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Example;
using MongoDB.Bson;
using Prosper;
using Prosper.Board;
using Starborne.Client.MapEditor;
using Starborne.Commons.Board;
using Starborne.Commons.Board.Galaxy;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The map editor's galaxy: generated from a seed by the editor's generator in the editor's
	/// scene, saved and exported through its menu, and loaded back by the client; edited by map
	/// clicks (the mouse buttons bound to the scene's click handler) and right-click menus, its
	/// zones and system templates in their lists, its colouring switched by the display buttons.
	/// </summary>
	[Collection("Engine")]
	public class MapEditorTests : IDisposable
	{
		private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "MapEditorTests", Guid.NewGuid().ToString());
		private readonly string _oldDataPath = EnginePlayer.DataPath;

		public MapEditorTests()
		{
			// Saves go to a folder of the test's own, not to the shipped map; the editor's content
			// types and system templates (one starting, one low-yield star) are the shipped ones.
			var folder = Path.Combine(_dataPath, "StreamingAssets", "Map");
			Directory.CreateDirectory(folder);
			foreach (var file in new[] { "CellContentTypes.json", "SystemTemplates.bytes" })
				File.Copy(Path.Combine(Application.streamingAssetsPath, "Map", file), Path.Combine(folder, file));
			EnginePlayer.DataPath = _dataPath;
			MapEditorScene.Register();
			SceneManager.LoadScene(MapEditorScene.SceneName, LoadSceneMode.Additive);
			EnginePlayer.Frame(0.016f);
			EnginePlayer.Frame(0.016f);
		}

		public void Dispose()
		{
			SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName(MapEditorScene.SceneName));
			EnginePlayer.Frame(0.016f);
			EnginePlayer.DataPath = _oldDataPath;
			Directory.Delete(_dataPath, true);
		}

		/// <summary>
		/// The generator's Generate button: starting systems spread over the sectors asked for, the
		/// heatmap over them, then the 2500 other systems it places by it; the editor shows the
		/// galaxy in its sector view.
		/// </summary>
		[Fact]
		public void GenerateBuildsTheGalaxyAskedForAndTheEditorShowsIt()
		{
			var map = MapEditorScene.GenerateGalaxy(80085, 4, 3);

			Assert.NotNull(map);
			Assert.Equal(4, map.Sectors.Count);
			var starting = map.Systems.Values.Where(s => s.Type == SystemType.Starting).ToList();
			Assert.Equal(12, starting.Count);
			Assert.Equal(new[] { 0, 1, 2, 3 }, starting.Select(s => s.SectorId).Distinct().OrderBy(i => i));
			Assert.Equal(2500, map.Systems.Values.Count(s => s.Type == SystemType.LowYield));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<SectorEditor>());
			Assert.Null(UnityEngine.Object.FindObjectOfType<MapGenerator>());
			Assert.Same(map, BoardManager.GetMap());
		}

		/// <summary>
		/// The generator's other button places the starting systems only.
		/// </summary>
		[Fact]
		public void TheSameSeedGivesTheSameStartingSystemsAndAnotherSeedOthers()
		{
			var map = MapEditorScene.GenerateGalaxy(7, 3, 2, true);

			Assert.Equal(3, map.Sectors.Count);
			Assert.Equal(6, map.Systems.Values.Count(s => s.Type == SystemType.Starting));
			Assert.Equal(map.ToBson(), MapEditorScene.GenerateGalaxy(7, 3, 2, true).ToBson());
			Assert.NotEqual(map.ToBson(), MapEditorScene.GenerateGalaxy(8, 3, 2, true).ToBson());
		}

		/// <summary>
		/// Aborting stops the running stage by its job's flag: no galaxy reaches the editor and the
		/// generator's controls come back.
		/// </summary>
		[Fact]
		public void AnAbortedGenerationGivesNoGalaxy()
		{
			UnityEngine.Object.FindObjectOfType<MainMapEditor>().DisplayGenerator();
			var generator = UnityEngine.Object.FindObjectOfType<MapGenerator>();
			var before = MapHandler.Instance.Map;

			generator.transform.Find("_generateMapButton").GetComponent<Button>().onClick.Invoke();
			Assert.True(generator.IsRunning);
			generator.Abort();
			ProgramFixture.Frames(10);

			Assert.False(generator.IsRunning);
			Assert.Same(before, MapHandler.Instance.Map);
			Assert.True(generator.transform.Find("_controlObject").gameObject.activeSelf);
			Assert.False(generator.transform.Find("_waitingRoom").gameObject.activeSelf);
		}

		[Fact]
		public void ASavedMapLoadsBackEqualAndLoadsInTheClient()
		{
			var map = MapEditorScene.GenerateGalaxy(7, 2, 2, true);

			Assert.Equal(map.ToBson(), MapManager.GetMap().ToBson());
			BoardManager.SetMap(null);
			MapLoader.Load();
			Assert.Equal(map.ToBson(), BoardManager.GetMap().ToBson());
		}

		/// <summary>
		/// Open with no map in progress, and New, show an empty map, which takes its first system
		/// from a template by the right-click menu and a click, and makes that system's sector.
		/// </summary>
		[Fact]
		public void AnEmptyMapTakesItsFirstSystemAndSector()
		{
			var editor = UnityEngine.Object.FindObjectOfType<MainMapEditor>();
			editor.OnOpenMapPressed();
			Assert.Empty(MapHandler.Instance.Map.Systems);
			editor.NewMapPressed();
			var map = MapHandler.Instance.Map;
			Assert.Contains("Systems</style>: 0", Find<SectorMapViewer>().transform.Find("_details").GetComponent<TextMeshProUGUI>().text);

			RightClick(new HexIndex(10, 0));
			Menu("Add System/Starting/StartingSystem");
			Click(new HexIndex(10, 0));
			var system = map.GetSystem(new HexIndex(10, 0));
			RightClick(system.GetCenter());
			Menu("Sectors/Create new sector");

			Assert.Equal(0, system.ID);
			Assert.Equal(SystemType.Starting, system.Type);
			Assert.Equal(0, system.SectorId);
			Assert.Equal(new[] { 0 }, map.Sectors.Select(s => s.ID));
		}

		/// <summary>
		/// A zone named in the creator gets its row; a sector added to it by a system's right-click
		/// menu gets its row in the zone's.
		/// </summary>
		[Fact]
		public void AZoneIsListedWithTheSectorsAddedToIt()
		{
			var map = MapEditorScene.GenerateGalaxy(7, 2, 1, true);
			var zones = Find<ZoneViewer>();
			var creator = Find<ZoneCreator>();
			zones.transform.Find("_addZoneButton").GetComponent<Button>().onClick.Invoke();
			creator.transform.Find("_name").GetComponent<InputField>().text = "Core";
			creator.transform.Find("_okButton").GetComponent<Button>().onClick.Invoke();
			EnginePlayer.Frame(0.016f);

			var system = map.GetSectorSystems(1).First();
			RightClick(system.GetCenter());
			Menu("Zones/Add sector to zone/Core");

			var row = zones.transform.Find("_container").Cast<Transform>().Select(t => t.GetComponent<ZoneListItem>()).Single(r => r != null);
			Assert.Equal("Core", row.transform.Find("_name").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal(map.Zones[0].ID, map.GetSector(1).ZoneId);
			var sectorRow = row.transform.Find("_sectorContainer").GetComponentInChildren<ZoneListSectorItem>();
			Assert.Equal("1", sectorRow.transform.Find("_id").GetComponent<TextMeshProUGUI>().text);
		}

		/// <summary>
		/// A template keeps the type picked in the creator's list, takes a planet offered by the
		/// right-click menu next to its selected star, and is listed in the selector.
		/// </summary>
		[Fact]
		public void ATemplateKeepsItsTypeTakesAPlanetAndIsListed()
		{
			var editor = UnityEngine.Object.FindObjectOfType<MainMapEditor>();
			var creator = Find<SystemCreator>();
			editor.DisplayCreator();
			creator.transform.Find("_nameInput").GetComponent<InputField>().text = "Twin Suns";
			var types = creator.transform.Find("_typeSelector").GetComponent<Dropdown>();
			types.value = types.options.FindIndex(o => o.text == "HighYieldSystem");
			creator.transform.Find("_weightInput").GetComponent<InputField>().text = "4";
			creator.Create();
			var template = (SolarSystemTemplate)SystemTemplateManager.GetTemplates().Single(t => t.Name == "Twin Suns");

			var star = template.Star.Position;
			Click(star);
			RightClick(star + new HexIndex(0, 3));
			Menu("Add Planet/Rocky Planet");
			editor.DisplaySelector();

			Assert.Equal(SystemType.HighYieldSystem, template.Type);
			Assert.Equal(Enum.GetValues(typeof(SystemType)).Cast<SystemType>().Distinct().Count(), types.options.Count);
			Assert.Contains(template.GetBodies(), b => b is Planet && b.Position == star + new HexIndex(0, 3));
			Assert.Contains(Find<SystemSelector>().transform.Find("_content").GetComponentsInChildren<SystemSelectorEntry>(), e => e.Template == template);
		}

		/// <summary>
		/// Each display button shows its painter's layer alone; the toggle steps through all three
		/// states.
		/// </summary>
		[Fact]
		public void TheDisplayButtonsShowOneLayerAndTheToggleStepsThroughAllStates()
		{
			MapEditorScene.GenerateGalaxy(7, 2, 1, true);
			var painters = new Dictionary<EditorDisplayState, AMapEditorPainter>
			{
				{ EditorDisplayState.Sectors, Find<SectorPainter>() },
				{ EditorDisplayState.Systems, Find<SystemTypePainter>() },
				{ EditorDisplayState.Zones, Find<ZonePainter>() },
			};
			var buttons = Resources.FindObjectsOfTypeAll(typeof(EditorStateActivator)).Cast<EditorStateActivator>().Where(a => a.transform.root.name != "Prefab assets").ToList();

			foreach (var state in painters.Keys)
			{
				buttons.Single(b => b.State == state).GetComponent<Button>().onClick.Invoke();
				EnginePlayer.Frame(0.016f);
				Assert.Equal(new[] { state }, painters.Where(p => p.Value.GetComponentInChildren<CellPainter>(true).isActiveAndEnabled).Select(p => p.Key));
			}
			var toggled = new List<EditorDisplayState>();
			for (var i = 0; i < 3; i++)
			{
				Find<EditorStateHandler>().ToggleState();
				toggled.Add(EditorStateHandler.CurrentState);
			}
			Assert.Equal(3, toggled.Distinct().Count());
		}

		/// <summary>
		/// The editor's camera takes the wheel as the game's camera does.
		/// </summary>
		[Fact]
		public void TheWheelZoomsTheEditorsCamera()
		{
			var distance = RtsCamera.Instance.Distance;
			Input.SetAxis("Mouse ScrollWheel", 1);
			EnginePlayer.Frame(0.016f);
			Input.SetAxis("Mouse ScrollWheel", 0);
			ProgramFixture.Frames(10);

			Assert.True(RtsCamera.Instance.Distance < distance);
		}

		private static T Find<T>() where T : Component
		{
			return Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>().First(c => c.transform.root.name != "Prefab assets");
		}

		/// <summary>
		/// The pointer over the hex, seen from the camera straight above it, as the event system's
		/// raycast of the board finds it.
		/// </summary>
		private static void PointAt(HexIndex hex)
		{
			var camera = RtsCamera.Instance.MainCam;
			camera.transform.position = hex.ToVector3() + Vector3.up * 40f;
			camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			Find<BoardRaycaster>().Raycast(new PointerEventData(EventSystem.current) { position = Input.mousePosition }, new List<RaycastResult>());
			EnginePlayer.Frame(0.016f);
		}

		private static void Press(KeyCode button)
		{
			Input.SetKey(button, true);
			EnginePlayer.Frame(0.016f);
			Input.SetKey(button, false);
			EnginePlayer.Frame(0.016f);
		}

		private static void Click(HexIndex hex)
		{
			PointAt(hex);
			Press(KeyCode.Mouse0);
		}

		private static void RightClick(HexIndex hex)
		{
			PointAt(hex);
			Press(KeyCode.Mouse1);
		}

		/// <summary>
		/// Clicks the entry at the path in the open menu, hovering each submenu's entry on the way.
		/// </summary>
		private static void Menu(string path)
		{
			var menu = CellMenuHandler.Instance.Anchor.RootContextMenu;
			var parts = path.Split('/');
			foreach (var part in parts.Take(parts.Length - 1))
			{
				menu.ChildViewElements.OfType<VerticalMenuElement>().Single(e => e.ItemText.text == part).OnPointerEnter(new PointerEventData(EventSystem.current));
				menu = menu.ChildMenu;
			}
			menu.ChildViewElements.OfType<VerticalMenuElement>().Single(e => e.ItemText.text == parts.Last()).Button
				.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
			EnginePlayer.Frame(0.016f);
		}
	}
}
