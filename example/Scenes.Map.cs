// The engine's part of the Game scene's load: the galaxy map's root objects the scene file holds,
// with the settings and prefabs the scene file gives them: the main camera with its input
// bindings and keyboard commands, the display layers, the map's generators, renderers, cell
// painters and billboards, the close-up's camera and the shader settings. The art is not in the
// tree: every prefab is a blank placeholder (PlaceholderPrefab) carrying the components the code
// reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Helpers;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.InputControl;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Code.Components.Renderers;
using Assets.Code.Components.Renderers.CellColor;
using Assets.Code.GameStateManagement;
using Assets.Scripts;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Widgets;
using Prosper.Board;
using Prosper.Client.Renderers;
using Prosper.GamePieces.Structures;
using Starborne.Client.Assets.Code.Components.UI.Search;
using Starborne.Client.Assets.Graphics.Scripts.BillboardGroups;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Widgets;
using Starborne.Unity.View.Utilities;
using TeamUtility.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Prefab = Assets.Code.Components.Interface.ScriptableObjects.Prefab;

namespace Example
{
	public static partial class Scenes
	{
		private static readonly Dictionary<string, GameObject> _mapPrefabs = new Dictionary<string, GameObject>();

		private static Material _layerMaterial;

		/// <summary>
		/// The map's objects of the Game scene. The map's generator and widget generator read the
		/// map as they wake and run, so they wake when the scene becomes the active one, once the
		/// joining state has loaded the map.
		/// </summary>
		private static void MapObjects()
		{
			var display = Root("DisplayStateManager", typeof(DisplayStateManager)).GetComponent<DisplayStateManager>();
			display.LayerConfigs = new[]
			{
				new LayerConfig { UseLayer = true, Accessible = true, LayerType = DisplayLayerType.WarMapLayer, ZoomStep = 0.8f, LayerModes = new[] { DisplayModeType.StandardMode, DisplayModeType.PoliticalMode } },
				new LayerConfig { UseLayer = true, Accessible = true, LayerType = DisplayLayerType.BoardLayer, ZoomStep = 0.2f, LayerModes = new[] { DisplayModeType.StandardMode, DisplayModeType.ExplorationMode, DisplayModeType.ResourceMode, DisplayModeType.PoliticalMode } },
			};
			// Every mode has its toggle on the cell information panel.
			display.ModeConfigs = Enum.GetValues(typeof(DisplayModeType)).Cast<DisplayModeType>().ToDictionary(mode => mode, mode => true);
			MainCamera();
			Root("LODManager", typeof(LODManager));
			Root("MoveOnBoardPointer", typeof(MoveOnBoardPointer));
			Root("ShaderProperty", typeof(ShaderProperty)).GetComponent<ShaderProperty>().DisplayRadius = 30;
			var painters = Painters();
			var generator = Asleep("MapGenerator", typeof(MapGenerator));
			Generator(generator.GetComponent<MapGenerator>());
			// The widget generator's fields are its prefabs: no blank children for them.
			var widgets = new GameObject("MapWidgetGenerator");
			widgets.SetActive(false);
			Widgets(widgets.AddComponent<MapWidgetGenerator>());
			var scene = SceneManager.GetSceneByName("Game");
			Action<Scene, Scene> wake = null;
			wake = (old, active) =>
			{
				SceneManager.activeSceneChanged -= wake;
				if (active == scene && generator != null)
				{
					generator.SetActive(true);
					widgets.SetActive(true);
					foreach (var painter in painters)
					{
						painter.SetActive(true);
					}
				}
			};
			SceneManager.activeSceneChanged += wake;

			var supply = Root("SupplyRenderer", typeof(SupplyRenderer)).GetComponent<SupplyRenderer>();
			supply.SupplyLinePrefab = MapPrefab("SupplyLine", typeof(SupplyLine), typeof(FlowRenderer));
			supply.ProductionLinePrefab = MapPrefab("ProductionLine", typeof(FlowRenderer));
			supply.Colors = new[] { Color.white, Color.green, Color.red };
			var trade = Root("TradeRenderer", typeof(TradeRenderer)).GetComponent<TradeRenderer>();
			trade.TradeNodePrefab = MapPrefab("TradeNode", typeof(TradeNode)).GetComponent<TradeNode>();
			trade.TradeLinkPrefab = MapPrefab("TradeLink", typeof(FlowRenderer));
			trade.TradeLinkWidthCurve = new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(1, 1));
			var harvest = Root("HarvestRenderer", typeof(HarvestRenderer)).GetComponent<HarvestRenderer>();
			harvest.HarvestNodePrefab = MapPrefab("HarvestNode", typeof(HarvestNode));
			harvest.HarvestNodeLinePrefab = MapPrefab("HarvestNodeLine", typeof(HarvestNodeLine));
			var billboard = Root("StructureBillboard", typeof(RectTransform), typeof(StructureBillboard)).GetComponent<StructureBillboard>();
			billboard.StationBillboardPrefab = MapPrefab("StationBillboard", typeof(RectTransform), typeof(StationBillboard)).GetComponent<StationBillboard>();
			billboard.OutpostBillboardPrefab = MapPrefab("OutpostBillboard", typeof(RectTransform), typeof(OutpostBillboard)).GetComponent<OutpostBillboard>();

			// The close-up: its renderer, and the orbit camera, on at load (so its singleton is
			// found), with the object its close-up objects go under, which it does not carry along
			// as it orbits them.
			var closeUp = Root("CloseUpRenderer", typeof(CloseUpRenderer)).GetComponent<CloseUpRenderer>();
			closeUp.StationCloseUpPrefab = MapPrefab("StationCloseUp");
			closeUp.MovementCloseUpPrefab = MapPrefab("MovementCloseUp");
			var orbit = Root("OrbitCamera", typeof(Camera), typeof(OrbitCameraControl)).GetComponent<OrbitCameraControl>();
			orbit.ObjectsTransform = new GameObject("CloseUp Objects").transform;
			// The pool the widgets are copied from and parked in (the board's part of the scene builds
			// the same one: the first on main keeps it).
			Root("ViewElementPool", typeof(Assets.Code.Components.Object_Pools.ViewElementPool));
		}

		/// <summary>
		/// A scene root object that is off when the scene loads.
		/// </summary>
		private static GameObject Asleep(string name, params Type[] components)
		{
			return Asleep(name, prefab => { }, components);
		}

		/// <summary>
		/// A scene root object that is off when the scene loads, its prefab furnished once, when it
		/// is made.
		/// </summary>
		private static GameObject Asleep(string name, Action<GameObject> furnish, params Type[] components)
		{
			if (!_roots.ContainsKey(name))
			{
				_roots[name] = PlaceholderPrefab.Create(name, components);
				_roots[name].SetActive(false);
				furnish(_roots[name]);
			}
			return Root(name, components);
		}

		/// <summary>
		/// The cell painters, off at load like the generators (the claim painter paints the map's
		/// sectors as it starts), the claim painter before the political painter that fades its
		/// alliance layers. Each layer (a CellPainter child the painter names) is shown in the
		/// display layers and modes its StateActivation lists; the alliance colours and rivalries
		/// layers, which the political painter fades in turn, show together with their group in
		/// political mode.
		/// </summary>
		private static GameObject[] Painters()
		{
			var board = DisplayLayerType.BoardLayer;
			var war = DisplayLayerType.WarMapLayer;
			var standard = DisplayModeType.StandardMode;
			var exploration = DisplayModeType.ExplorationMode;
			var resource = DisplayModeType.ResourceMode;
			var political = DisplayModeType.PoliticalMode;
			return new[]
			{
				Asleep("ClaimPainter", prefab =>
				{
					var claims = prefab.GetComponent<ClaimPainter>();
					Layer(claims.PlayerPainter, Shown(board, standard, resource));
					Layer(claims.AlliancePainter, Shown(war, standard));
					Layer(claims.SectorPainter, Shown(board, standard, exploration, resource, political), Shown(war, standard, political));
					Layer(claims.ConflictPainter, Shown(board, standard, political));
					var alliances = new GameObject("AllianceLayers");
					alliances.transform.SetParent(prefab.transform, false);
					var group = alliances.AddComponent<StateActivatorEnabler>();
					group.Root = new GameObject("Layers");
					group.Root.transform.SetParent(alliances.transform, false);
					Layer(claims.PoliticalAlliancePainter).transform.SetParent(group.Root.transform, false);
					Layer(claims.TacticalAlliancePainter).transform.SetParent(group.Root.transform, false);
					Activation(alliances, group, Shown(board, political), Shown(war, political));
				}, typeof(ClaimPainter)),
				Asleep("PoliticalPainter", typeof(PoliticalPainter)),
				Asleep("ExplorationPainter", prefab =>
				{
					var exploring = prefab.GetComponent<ExplorationPainter>();
					exploring.VisionGradientMap = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
					exploring.HintGradientIndices = new[] { 4, 5, 6 };
					exploring.VisionProviderColorIndex = 1;
					exploring.AlternateVisionProviderColorIndex = 2;
					exploring.MissionColorIndex = 3;
					Layer(exploring.Painter, Shown(board, exploration));
				}, typeof(ExplorationPainter)),
				Asleep("StructurePainter", prefab => Layer(prefab.GetComponent<StructurePainter>().Painter, Shown(board, standard, resource)), typeof(StructurePainter)),
				Asleep("HighlightPainter", prefab =>
				{
					var highlight = prefab.GetComponent<HighlightPainter>();
					Layer(highlight.StandardModePainter, Shown(board, standard, resource, political));
					Layer(highlight.ExplorationModePainter, Shown(board, exploration));
					Layer(highlight.FocusPainter, Shown(war, standard, political));
				}, typeof(HighlightPainter)),
				Asleep("ResourceHighlightPainter", prefab => Layer(prefab.GetComponent<ResourceHighlightPainter>().CellPainter, Shown(board, resource)), typeof(ResourceHighlightPainter)),
				Asleep("HarvestStructurePainter", prefab => Layer(prefab.GetComponent<HarvestStructurePainter>().CellPainter, Shown(board, standard, resource)), typeof(HarvestStructurePainter)),
			};
		}

		/// <summary>
		/// A painter's layer: drawn by its renderer with the layers' material and faded by its
		/// StateActivatorMaterial, which its StateActivation turns on where listed (none: the layer
		/// is faded by other code).
		/// </summary>
		private static GameObject Layer(CellPainter layer, params DiplayStateActivationConfig[] shown)
		{
			var renderer = layer.gameObject.AddComponent<MeshRenderer>();
			renderer.sharedMaterial = _layerMaterial ?? (_layerMaterial = new Material(new Shader { name = "CellPainter" }));
			var fade = layer.gameObject.AddComponent<StateActivatorMaterial>();
			fade.TransitionDuration = 0.2f;
			if (shown.Any())
			{
				Activation(layer.gameObject, fade, shown);
			}
			return layer.gameObject;
		}

		private static void Activation(GameObject owner, StateActivator activator, params DiplayStateActivationConfig[] shown)
		{
			var activation = owner.AddComponent<StateActivation>();
			activation.StatesConfig = shown.ToList();
			activation.Activators = new[] { activator };
		}

		/// <summary>
		/// The modes of a display layer where a StateActivation turns its layer on.
		/// </summary>
		private static DiplayStateActivationConfig Shown(DisplayLayerType layer, params DisplayModeType[] modes)
		{
			return new DiplayStateActivationConfig { Layer = layer, Modes = modes.Select(mode => new DiplayStateActivationConfig.ActivationConfig { Mode = mode, StateValue = 1 }).ToList() };
		}

		/// <summary>
		/// The main camera: the RTS camera and its control with their scene values, the input
		/// context its control assigns at start (mouse drag pans, the wheel zooms, the right button
		/// held with the mouse moved rotates and tilts, keys rotate, tilt and zoom), the keyboard's
		/// commands (station hotkeys, view mode, search, photographic mode) and the photographer.
		/// </summary>
		private static void MainCamera()
		{
			var cameraObject = Root("Main Camera", typeof(Camera), typeof(RtsCamera), typeof(Photographer));
			cameraObject.tag = "MainCamera";
			RtsCameraSettings(cameraObject);
			// Zooming picks the display layer, which only the Game scene has.
			cameraObject.GetComponent<RtsCameraControl>().AllowAutomaticLayerSelection = true;

			var keyboard = Root("KeyboardInput", typeof(KeyboardInput)).GetComponent<KeyboardInput>();
			var commands = new List<KeyboardInput.KeyCommand>();
			for (var station = 0; station < 5; station++)
			{
				var index = station;
				commands.Add(Command(KeyCode.Alpha1 + station, () => UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().GoToStation(index)));
			}
			commands.Add(Command(KeyCode.Tab, () => UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().ChangeViewMode()));
			commands.Add(Command(KeyCode.F3, () => UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().ToggleSearchPanel()));
			commands.Add(Command(KeyCode.F12, () => GameStateManager.Instance.TogglePhotographicMode()));
			keyboard.KeyCommands = commands.ToArray();
		}

		/// <summary>
		/// The RTS camera and its control on the object, with their scene values and the input
		/// context the control assigns at start; the Game scene's camera and the map editor's.
		/// </summary>
		internal static void RtsCameraSettings(GameObject cameraObject)
		{
			var camera = cameraObject.GetComponent<RtsCamera>();
			camera.MainCam = cameraObject.GetComponent<Camera>();
			camera.Distance = 20;
			camera.MinDistance = 1;
			camera.MaxDistance = 150;
			camera.Tilt = 50;
			camera.MinTilt = 20;
			camera.MaxTilt = 85;
			camera.Smoothing = true;
			camera.MoveDampening = camera.ZoomDampening = camera.RotationDampening = camera.TiltDampening = 0.1f;
			camera.UseLimits = true;
			camera.MinBounds = new Vector3(-350, 0, -350);
			camera.MaxBounds = new Vector3(350, 0, 350);

			var control = cameraObject.GetComponent<RtsCameraControl>();
			control.AllowRotate = control.AllowZoom = control.AllowTilt = control.AllowPan = true;
			control.LookAtMapConstrain = true;
			control.RotateSpeedMouse = 2;
			control.RotateSpeed = 90;
			control.ZoomSpeedClose = 2;
			control.ZoomSpeedFar = 20;
			control.ZoomPanToCursor = 1;
			control.TiltSpeedMouse = 2;
			control.TiltSpeed = 45;
			control.ScreenEdgeBorderWidth = 10;
			control.MoveSpeedClose = 10;
			control.MoveSpeedFar = 100;
			control.PanInertiaDuration = 0.5f;
			control.PhotographicDistance = 400;

			control.InputContext = cameraObject.AddComponent<InputContext>();
			control.InputContext.ContextName = "Camera";
			control.InputContext.InputEvents.AddRange(new[]
			{
				Key("Pan", KeyCode.Mouse0, InputState.JustPressed, control.StartPan),
				Key("Stop Pan", KeyCode.Mouse0, InputState.JustReleased, control.StopPan),
				Axis("Zoom", "Mouse ScrollWheel", control.MouseZoom),
				Key("Rotate", KeyCode.Mouse1, InputState.Pressed, control.RotationModifier),
				Axis("Rotation", "Mouse X", control.MouseRotation),
				Key("Tilt", KeyCode.Mouse1, InputState.Pressed, control.TiltModifier),
				Axis("Tilt Axis", "Mouse Y", control.MouseTilt),
				Key("Rotate Left", KeyCode.Q, InputState.Pressed, control.RotationLeft),
				Key("Rotate Right", KeyCode.E, InputState.Pressed, control.RotationRight),
				Key("Tilt Up", KeyCode.R, InputState.Pressed, control.TiltZenith),
				Key("Tilt Down", KeyCode.F, InputState.Pressed, control.TiltNadir),
				Key("Zoom Out", KeyCode.PageDown, InputState.Pressed, control.ZoomUp),
				Key("Zoom In", KeyCode.PageUp, InputState.Pressed, control.ZoomDown),
			});
		}

		internal static InputEvent Key(string name, KeyCode key, InputState state, UnityAction listener)
		{
			var inputEvent = new InputEvent(name) { eventType = InputEventType.Key, keyCode = key, inputState = state };
			inputEvent.onAction.AddListener(listener);
			return inputEvent;
		}

		private static InputEvent Axis(string name, string axis, UnityAction<float> listener)
		{
			var inputEvent = new InputEvent(name) { eventType = InputEventType.Axis, axisName = axis, onAxis = new InputEvent.AxisEvent() };
			inputEvent.onAxis.AddListener(listener);
			return inputEvent;
		}

		/// <summary>
		/// A command fired when its key is released.
		/// </summary>
		private static KeyboardInput.KeyCommand Command(KeyCode key, UnityAction listener)
		{
			var command = new KeyboardInput.KeyCommand { Name = key.ToString(), Key = key, OnKeyCommand = new KeyboardInput.KeyCommandEvent(), OnToggleOff = new KeyboardInput.KeyCommandEvent() };
			command.OnKeyCommand.AddListener(listener);
			return command;
		}

		/// <summary>
		/// The map generator: on for suns, planetary bodies and fields, with a blank body for each
		/// content type of the map editor's list (stars with their star visuals, planets with
		/// theirs, moons with a celestial body's), a station for each level, an outpost for each
		/// structure type, and the empty object.
		/// </summary>
		private static void Generator(MapGenerator generator)
		{
			generator.GenerateSuns = generator.GeneratePlanetaryBodies = generator.GenerateFields = true;
			generator.GeneratePlanetOrbits = true;
			generator.StarPrefabs = Celestials(ContentType.Star, typeof(StarVisuals));
			generator.PlanetPrefabs = Celestials(ContentType.Planet, typeof(PlanetVisuals));
			generator.MoonPrefabs = Celestials(ContentType.Moon, typeof(CelestialBodyVisuals));
			generator.ResourcePrefabs = Celestials(ContentType.Resource);
			generator.StationPrefabs = Enumerable.Range(0, 4).Select(level => MapPrefab("Station L" + level)).ToArray();
			generator.OutpostPrefabs = Enum.GetValues(typeof(StructureType)).Cast<StructureType>().Distinct().ToDictionary(type => type, type => MapPrefab("Outpost " + type));
			generator.EmptyMapObjectPrefab = MapPrefab("EmptyMapObject");
		}

		/// <summary>
		/// The content types come from the map editor's list, as the scene's assets were made from
		/// it.
		/// </summary>
		private static MapPrefabs Celestials(ContentType type, params Type[] visuals)
		{
			var prefabs = ScriptableObject.CreateInstance<MapPrefabs>();
			prefabs.Type = type;
			var path = System.IO.Path.Combine(Application.streamingAssetsPath, "Map", "CellContentTypes.json");
			prefabs.Prefabs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Prosper.Board.CellContentType>>(System.IO.File.ReadAllText(path))
				.Where(content => content.Type == type)
				.Select(content => new Prefab { PrefabName = content.Name, Id = content.Id, GameObject = MapPrefab(content.Name, visuals) })
				.ToArray();
			return prefabs;
		}

		/// <summary>
		/// The widget generator's widgets and anchors, which the view element pool copies (the
		/// station anchor's tooltip is the scene's station tooltip panel), the hex tooltip with its
		/// tooltip child, the sector names' prefab and container, and its billboard groups.
		/// </summary>
		private static void Widgets(MapWidgetGenerator widgets)
		{
			widgets.TravelDistanceBeforeUpdate = 2;
			widgets.TimeBeforeUpdate = 0.2f;
			widgets.ProcessResources = widgets.ProcessEvents = widgets.ProcessProbes = widgets.ProcessStructures = widgets.ProcessStrategicHexes = true;
			widgets.PlayerCapitalAtAllTimes = true;
			widgets.StrategicHexNeutralColor = Swatch(Color.gray);
			widgets.StrategicHexRivalColor = Swatch(Color.red);
			widgets.StrategicHexAlliedColor = Swatch(Color.green);
			widgets.SectorNameContainer = new GameObject("SectorNames").transform;
			widgets.SectorNameContainer.SetParent(widgets.transform, false);
			widgets.SectorNamePrefab = MapPrefab("SectorName", typeof(RectTransform), typeof(TextMeshProUGUI));
			widgets.StarMissionWidget = MapPrefab("StarMissionWidget", typeof(RectTransform), typeof(MissionWidget), typeof(MissionWidgetPresenter)).GetComponent<MissionWidget>();
			widgets.MissionWidget = MapPrefab("MissionWidget", typeof(RectTransform), typeof(MissionWidget), typeof(MissionWidgetPresenter)).GetComponent<MissionWidget>();
			widgets.EventWidget = MapPrefab("EventWidget", typeof(RectTransform), typeof(MissionWidget), typeof(MissionWidgetPresenter)).GetComponent<MissionWidget>();
			widgets.StrategicHexWidget = MapPrefab("StrategicHexWidget", typeof(RectTransform), typeof(StrategicHexWidget)).GetComponent<StrategicHexWidget>();
			widgets.HexStationAnchor = MapPrefab("HexStationAnchor", typeof(RectTransform), typeof(HexStationAnchor)).GetComponent<HexStationAnchor>();
			widgets.HexStationAnchor.ToolTipConfig.Prefab = Panels().Select(panel => panel.Prefab.GetComponent<ToolTipStation>()).First(tooltip => tooltip);
			widgets.HexProbeAnchor = MapPrefab("HexProbeAnchor", typeof(RectTransform), typeof(HexProbeAnchor)).GetComponent<HexProbeAnchor>();
			widgets.HexTooltipAnchor = MapPrefab("HexTooltipAnchor", typeof(RectTransform), typeof(HexTooltipAnchor)).GetComponent<HexTooltipAnchor>();
			// Pooled widgets are set up by the generator when it places them, not as they wake.
			widgets.HexTooltipAnchor.AutoInit = false;
			widgets.HexTooltipAnchor.ToolTipConfig.Prefab = MapPrefab("ToolTip", typeof(RectTransform), typeof(ToolTip)).GetComponent<ToolTip>();
			widgets.CellResourcesGroup = Group<BillboardGroupResources>(widgets, "CellResourcesGroup");
			widgets.CellPlayerCapitalsGroup = Group<BillboardGroupIcons>(widgets, "CellPlayerCapitalsGroup");
			widgets.CellPlayerStationsGroup = Group<BillboardGroupIcons>(widgets, "CellPlayerStationsGroup");
			widgets.CellEmpireHighlightGroup = Group<BillboardGroupIcons>(widgets, "CellEmpireHighlightGroup");
			widgets.StrategicHexesGroup = Group<BillboardGroupIcons>(widgets, "StrategicHexesGroup");
			widgets.RankingsInfluenceGroup = Group<BillboardGroupIcons>(widgets, "RankingsInfluenceGroup");
			widgets.AllianceConnectivityGroup = Group<BillboardGroupIcons>(widgets, "AllianceConnectivityGroup");
			widgets.PointOfInterestGroup = Group<BillboardGroupIcons>(widgets, "PointOfInterestGroup");
		}

		private static ColorSwatch Swatch(Color color)
		{
			var swatch = ScriptableObject.CreateInstance<ColorSwatch>();
			swatch.Color = color;
			return swatch;
		}

		private static T Group<T>(Component owner, string name) where T : BillboardGroup
		{
			var group = new GameObject(name);
			group.transform.SetParent(owner.transform, false);
			return group.AddComponent<T>();
		}

		/// <summary>
		/// The empire navigator and the cell information panel, toggled on in their prefabs (they
		/// are on the HUD from the start; the panel with its mode toggles, its templates off, the
		/// context toggle's with its label), and the search box's scroll view (its content under a
		/// viewport) and its row: a button with its icon and label.
		/// </summary>
		private static void FurnishMap(GameObject prefab)
		{
			var navigator = prefab.GetComponent<EmpireNavigator>();
			if (navigator)
				navigator.ToggledOn = true;
			var information = prefab.GetComponent<CellInformation>();
			if (information)
			{
				information.ToggledOn = information.DisplayModeConfig = true;
				new GameObject("Label", typeof(RectTransform), typeof(TextMeshProUGUI)).transform.SetParent(information.ToggleTemplate.transform, false);
				information.ToggleTemplate.gameObject.SetActive(false);
				information.ToggleGroupTemplate.SetActive(false);
				information.ModeConfigToggleTemplate.gameObject.SetActive(false);
			}
			var search = prefab.GetComponent<SearchBox>();
			if (!search)
				return;
			var scrollRect = new GameObject("Scroll View", typeof(RectTransform)).AddComponent<ScrollRect>();
			scrollRect.transform.SetParent(prefab.transform, false);
			scrollRect.horizontal = false;
			var viewport = new GameObject("Viewport", typeof(RectTransform));
			viewport.transform.SetParent(scrollRect.transform, false);
			scrollRect.content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
			scrollRect.content.SetParent(viewport.transform, false);
			search.SearchConfig.scrollRect = scrollRect;
			search.SearchConfig.Prefab = PlaceholderPrefab.Create("SearchItem", typeof(RectTransform), typeof(Button), typeof(Image), typeof(TextMeshProUGUI)).GetComponent<RectTransform>();
			search.SearchConfig.Prefab.sizeDelta = new Vector2(300, 30);
		}

		/// <summary>
		/// A blank prefab asset of the map's, made once.
		/// </summary>
		private static GameObject MapPrefab(string name, params Type[] components)
		{
			GameObject prefab;
			if (!_mapPrefabs.TryGetValue(name, out prefab))
				prefab = _mapPrefabs[name] = PlaceholderPrefab.Create(name, components);
			return prefab;
		}
	}
}
