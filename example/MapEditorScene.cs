// The engine's part of the map editor's scene load: the root objects its scene file would hold
// (the editor, its generator, viewers, panels and painters, the camera, the celestial prefabs and
// the template manager), built when the scene is loaded. The scene file and its art are not in the
// tree: every object is a blank placeholder (PlaceholderPrefab) carrying the editor's components.
// Also the editor's use the start program makes: open the scene, generate a galaxy from a seed with
// the generator's own button, and save it through the editor's menu.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Components.Interface.InputControl;
using Assets.Code.Components.Object_Pools;
using Assets.Code.Components.Renderers.CellColor;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Code.MapEditor;
using Assets.Code.MapEditor.Painters;
using Assets.Code.MapEditor.Templates;
using Assets.Code.MapEditor.Utilities;
using Assets.Scripts;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Prosper.Board;
using Starborne.Client.Assets.Graphics.Scripts.BillboardGroups;
using Starborne.Client.MapEditor;
using Starborne.Commons.Board.Galaxy;
using Starborne.Graphics;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
	public static class MapEditorScene
	{
		/// <summary>The scene's name.</summary>
		public const string SceneName = "MapEditor";

		private static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

		/// <summary>
		/// Registers the scene's builder with the engine stand-in.
		/// </summary>
		public static void Register()
		{
			EnginePlayer.SceneBuilders[SceneName] = Build;
		}

		/// <summary>
		/// The scene's objects, all under one root that is switched on when every object is in place,
		/// so that, as in a scene load, each object can find the others when it wakes.
		/// </summary>
		private static void Build()
		{
			var root = new GameObject("Map editor");
			root.SetActive(false);

			Add(root, typeof(AssetBundleLoader));
			Add(root, typeof(SystemTemplateManager));
			Add(root, typeof(CelestialPrefabHandler));
			// The input controller starts before the camera's control assigns its context to it.
			Add(root, typeof(InputController));
			Scenes.RtsCameraSettings(Add(root, typeof(RtsCamera), typeof(Camera), typeof(LODManager)));
			// The display switch: a button per state, and on each state's painter a trigger that shows
			// the painter's layer in that state only.
			Add(root, typeof(EditorStateHandler));
			foreach (EditorDisplayState state in Enum.GetValues(typeof(EditorDisplayState)))
			{
				var activator = Add(root, typeof(EditorStateActivator), typeof(Button)).GetComponent<EditorStateActivator>();
				activator.State = state;
				activator.GetComponent<Button>().onClick.AddListener(activator.TriggerState);
			}
			var states = new Dictionary<Type, EditorDisplayState> { { typeof(SectorPainter), EditorDisplayState.Sectors }, { typeof(SystemTypePainter), EditorDisplayState.Systems }, { typeof(ZonePainter), EditorDisplayState.Zones } };
			foreach (var painter in new[] { typeof(SectorPainter), typeof(SystemTypePainter), typeof(ZonePainter), typeof(StrategicPointPainter), typeof(TemplatePainter) })
			{
				var added = Add(root, painter);
				EditorDisplayState state;
				if (states.TryGetValue(painter, out state))
					ShowLayerIn(added, state);
			}
			// The lighting is switched on when the viewer shows a map.
			var viewer = Add(root, typeof(MapViewer), typeof(LightingVertexDataTexture)).GetComponent<MapViewer>();
			viewer.GetComponent<LightingVertexDataTexture>().enabled = false;
			// Room for the stars of a whole galaxy.
			viewer.BillboardGroupStars.Size = BillboardGroup.Sizes.Size8192;
			Add(root, typeof(SystemViewer));
			// The zone creator's event, empty in the scene file, which the zone list listens to; the
			// list's rows.
			var zones = Add(root, typeof(ZoneViewer)).GetComponent<ZoneViewer>();
			zones.GetComponentInChildren<ZoneCreator>(true).ZoneCreated = new UnityEvent();
			Set(zones, "_zoneListItemPrefab", Prefab("ZoneListItem", typeof(RectTransform), typeof(ZoneListItem)));
			Set(zones, "_sectorListItemPrefab", Prefab("ZoneListSectorItem", typeof(RectTransform), typeof(ZoneListSectorItem)));
			Add(root, typeof(SectorMapController));
			Add(root, typeof(SectorEditor));
			Add(root, typeof(TemplatePresenter));
			Add(root, typeof(TemplateViewer));
			Add(root, typeof(ContentPopup));
			Add(root, typeof(EntityTemplateController), typeof(TemplateHierarchyPresenter)).GetComponent<TemplateHierarchyPresenter>()
				.RelationIndicatorPrefab = Prefab("RelationIndicator", typeof(LineRenderer));
			Set(Add(root, typeof(SystemSelector)).GetComponent<SystemSelector>(), "_entryPrefab",
				Prefab("SystemSelectorEntry", typeof(RectTransform), typeof(ToggleCustom), typeof(SystemSelectorEntry)));
			Add(root, typeof(SystemCreator));
			Add(root, typeof(TemplatePlacementController));
			Add(root, typeof(MainMapEditor));
			Add(root, typeof(MapGenerator));

			// The map's input: the event system, the board under the pointer, and the clicks and keys
			// the input context binds to the click handler.
			Add(root, typeof(EventSystem));
			Add(root, typeof(BoardRaycaster));
			Add(root, typeof(MoveOnBoardPointer));
			Bind(Add(root, typeof(MapClickHandler), typeof(InputContext)).GetComponent<MapClickHandler>());
			// The right-click menu the map controllers open, and what it uses.
			Add(root, typeof(ViewElementPool));
			Add(root, typeof(UI_Manager));
			Add(root, typeof(UI_Camera));
			Scenes.CellMenuPrefabs(Add(root, typeof(CellMenuHandler)).GetComponent<CellMenuHandler>());

			root.SetActive(true);

			// The celestial prefabs: one blank body for each content type of the rules, by the
			// template manager loaded just now. Stars are listed in their prefab id's order, which the
			// lighting looks them up by.
			var handler = root.GetComponentInChildren<CelestialPrefabHandler>();
			handler.StarPrefabs = Bodies(ContentType.Star, typeof(StarVisuals));
			handler.PlanetPrefabs = Bodies(ContentType.Planet, typeof(PlanetVisuals));
			handler.MoonPrefabs = Bodies(ContentType.Moon, typeof(PlanetVisuals));
			handler.ResourcePrefabs = Bodies(ContentType.Resource);
		}

		/// <summary>
		/// A copy of the placeholder prefab carrying the components, under the (inactive) root.
		/// </summary>
		private static GameObject Add(GameObject root, params Type[] components)
		{
			var name = components[0].Name;
			var copy = UnityEngine.Object.Instantiate(Prefab(name, components), root.transform);
			copy.name = name;
			return copy;
		}

		private static GameObject Prefab(string name, params Type[] components)
		{
			GameObject prefab;
			if (!Prefabs.TryGetValue(name, out prefab))
				Prefabs[name] = prefab = PlaceholderPrefab.Create(name, components);
			return prefab;
		}

		/// <summary>
		/// A serialized field of a scene object's component, as the scene file sets it.
		/// </summary>
		private static void Set(Component component, string field, object value)
		{
			component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
		}

		/// <summary>
		/// The painter's layer is on in the state given, off in the others.
		/// </summary>
		private static void ShowLayerIn(GameObject painter, EditorDisplayState state)
		{
			var layer = painter.GetComponentInChildren<CellPainter>(true).gameObject;
			var trigger = painter.AddComponent<EditorStateTrigger>();
			trigger.State = state;
			trigger.OnCorrectState.AddListener(() => layer.SetActive(true));
			trigger.OnIncorrectState.AddListener(() => layer.SetActive(false));
		}

		/// <summary>
		/// The click handler's input context: the left and right mouse buttons' going down and up,
		/// Delete and Escape.
		/// </summary>
		private static void Bind(MapClickHandler clicks)
		{
			// Merged with the camera's, which the control assigned first, so the camera keeps its input.
			var context = clicks.GetComponent<InputContext>();
			context.MergeWithManager = true;
			context.InputEvents.AddRange(new[]
			{
				Scenes.Key("Left click down", KeyCode.Mouse0, InputState.JustPressed, clicks.Map_LeftClickDown),
				Scenes.Key("Left click", KeyCode.Mouse0, InputState.JustReleased, clicks.Map_LeftClick),
				Scenes.Key("Right click down", KeyCode.Mouse1, InputState.JustPressed, clicks.Map_RightClickDown),
				Scenes.Key("Right click", KeyCode.Mouse1, InputState.JustReleased, clicks.Map_RightClick),
				Scenes.Key("Delete", KeyCode.Delete, InputState.JustPressed, clicks.Key_DeletePressed),
				Scenes.Key("Escape", KeyCode.Escape, InputState.JustPressed, clicks.Key_EscapePressed),
			});
		}

		private static MapPrefabs Bodies(ContentType type, params Type[] visuals)
		{
			var prefabs = ScriptableObject.CreateInstance<MapPrefabs>();
			prefabs.Type = type;
			prefabs.Prefabs = CellContentProperties.GetContentTypes()
				.Where(c => c.Type == type)
				.OrderBy(c => c.PrefabId)
				.Select(c => new Prefab { PrefabName = c.Name, Id = c.Id, GameObject = Prefab(type + " " + c.Id, visuals) })
				.ToArray();
			return prefabs;
		}

		/// <summary>
		/// Loads the editor's scene in place of the one open and runs frames until its objects have
		/// started.
		/// </summary>
		public static void Open()
		{
			SceneManager.LoadScene(SceneName);
			EnginePlayer.Frame(0.016f);
			EnginePlayer.Frame(0.016f);
		}

		/// <summary>
		/// As the designer does in the open editor: opens the generator, types the seed (and the
		/// number of sectors and starting systems per sector, when given), presses Generate (or the
		/// button that places the starting systems only) and waits for the editor to show the galaxy,
		/// then saves it as the map in progress and exports it as the game's map. Returns the galaxy,
		/// or null when the generation stopped without one.
		/// </summary>
		public static Map GenerateGalaxy(int seed, int? sectors = null, int? perSector = null, bool startingSystemsOnly = false)
		{
			var editor = UnityEngine.Object.FindObjectOfType<MainMapEditor>();
			editor.DisplayGenerator();
			var generator = UnityEngine.Object.FindObjectOfType<MapGenerator>();
			Field(generator, "_seed").text = seed.ToString();
			if (sectors.HasValue)
				Field(generator, "_sectors").text = sectors.Value.ToString();
			if (perSector.HasValue)
				Field(generator, "_nPerSector").text = perSector.Value.ToString();

			var before = MapHandler.Instance.Map;
			generator.transform.Find(startingSystemsOnly ? "_generateStartingSystemsButton" : "_generateMapButton").GetComponent<Button>().onClick.Invoke();

			// Between two stages no job runs until the next frame starts the next one, so only no job
			// running over two frames in a row means the generation stopped.
			var idle = 0;
			EnginePlayer.Run(() =>
			{
				idle = generator.IsRunning ? 0 : idle + 1;
				return MapHandler.Instance.Map != before || idle > 2;
			});
			if (MapHandler.Instance.Map == before)
				return null;

			editor.SaveMap();
			editor.SaveMapAs();
			return MapHandler.Instance.Map;
		}

		private static InputField Field(MapGenerator generator, string name)
		{
			return generator.transform.Find(name).GetComponent<InputField>();
		}
	}
}
