using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Renderers;
using Assets.Code.Components.Renderers.CellColor;
using Assets.Code.Components.UI;
using Assets.Code.GameStateManagement;
using Assets.Scripts;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Widgets;
using Example;
using GameServerStandIn;
using Prosper;
using Prosper.Client.Renderers;
using Starborne.Client.Assets.Code.Components.UI.Search;
using Starborne.Client.Handlers;
using Starborne.Commons.Board;
using Starborne.Unity.View.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.Client.ProgramFixture;

namespace Tests.Client
{
	/// <summary>
	/// The galaxy map of the Game scene as the start program builds it, once the user has joined:
	/// the camera driven by the input the scene binds, keys of the keyboard commands, the map's
	/// bodies around the camera, the view modes, the trade and harvest renderers, the station
	/// close-up and the photographic mode.
	/// </summary>
	[Collection("Engine")]
	public class MapViewTests : IDisposable
	{
		private readonly ProgramFixture _program;
		private readonly int _farReach;

		public MapViewTests()
		{
			var world = new World { ServerId = Guid.NewGuid() };
			_farReach = world.AddStation(new HexIndex(-3, 2), "Far Reach", new DynamicResource(500, 500, 500, 500));
			_program = new ProgramFixture(world);
		}

		/// <summary>
		/// Signs up, creates the commander if the server has none for the account, and plays.
		/// </summary>
		private static void Join()
		{
			ProgramFixture.Play(new User(User.SignUpSignInAndJoin("vega@example.com", "secret-1", "Vega")));
			Frames(30);
		}

		public void Dispose()
		{
			_program.Dispose();
		}

		/// <summary>
		/// A key pressed for a frame and released the next, as the user taps it.
		/// </summary>
		private static void Tap(KeyCode key)
		{
			Input.SetKey(key, true);
			Frames(1);
			Input.SetKey(key, false);
			Frames(2);
		}

		[Fact]
		public void TheWheelTheRotateAndTiltKeysAndADragMoveTheCamera()
		{
			Join();
			var camera = RtsCamera.Instance;
			var (distance, rotation, tilt) = (camera.Distance, camera.Rotation, camera.Tilt);

			Input.SetAxis("Mouse ScrollWheel", -1);
			Frames(1);
			Input.SetAxis("Mouse ScrollWheel", 0);
			Input.SetKey(KeyCode.Q, true);
			Input.SetKey(KeyCode.R, true);
			Frames(10);
			Input.SetKey(KeyCode.Q, false);
			Input.SetKey(KeyCode.R, false);
			Assert.True(camera.Distance > distance);
			Assert.True(camera.Rotation > rotation);
			Assert.True(camera.Tilt > tilt);

			// The pointer dragged to the right: the map follows it, so the look-at moves away.
			var lookAt = camera.LookAt;
			Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
			Input.SetKey(KeyCode.Mouse0, true);
			Frames(1);
			Input.mousePosition = new Vector3(Screen.width / 2f + 200, Screen.height / 2f, 0);
			Frames(1);
			Input.SetKey(KeyCode.Mouse0, false);
			Frames(5);
			Assert.NotEqual(lookAt, camera.LookAt);
		}

		/// <summary>
		/// The second station's hotkey, a sixth station's (which the player lacks), and the search
		/// box opened by its key.
		/// </summary>
		[Fact]
		public void AStationsHotkeyJumpsToItAndTheSearchBoxFindsIt()
		{
			Join();
			var farReach = StationHandler.Instance.GetStation(_farReach).Position.ToVector3();
			Tap(KeyCode.Alpha2);
			Assert.Equal(new Vector3(farReach.x, 0, farReach.z), RtsCamera.Instance.LookAt);
			Tap(KeyCode.Alpha5);
			Assert.Equal(new Vector3(farReach.x, 0, farReach.z), RtsCamera.Instance.LookAt);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<EmpireNavigator>(), navigator => navigator.ToggledOn);

			Tap(KeyCode.F3);
			var search = UnityEngine.Object.FindObjectsOfType<SearchBox>().Single(box => box.ToggledOn);
			search.InputField.text = "far";
			search.OnUpdate();
			Assert.Single(search.SearchConfig.Data);
		}

		[Fact]
		public void TheMapGeneratorPlacesTheStarsPlanetsAndCapitalAroundTheCamera()
		{
			Join();
			var capital = EmpireManager.Me.Capital;
			var system = BoardManager.GetMap().Systems.Values.Single(s => s.GetStartingLocations().Any(l => l.Position == capital.Position));

			var generator = MapGenerator.Instance.transform;
			Assert.Contains(generator.GetComponentsInChildren<StarVisuals>(), star => star.transform.position == system.GetCenter().ToVector3() + Vector3.up * MapGenerator.Instance.MapHeight);
			Assert.Equal(2, generator.GetComponentsInChildren<PlanetVisuals>().Count(planet => planet.transform.position.ToHexIndex().DistanceTo(system.GetCenter()) < 5));
			Assert.Contains(generator.Cast<Transform>(), child => child.name == "Station L1" && child.position.ToHexIndex() == capital.Position);
		}

		/// <summary>
		/// The view-mode key: the cell information panel reads the mode, and the exploration layer
		/// shows instead of the claims.
		/// </summary>
		[Fact]
		public void TheViewModeKeyStepsThroughTheBoardLayersModes()
		{
			Join();
			var claims = ClaimPainter.Instance.PlayerPainter.GetComponent<MeshRenderer>();
			var explored = UnityEngine.Object.FindObjectOfType<ExplorationPainter>().Painter.GetComponent<MeshRenderer>();
			Assert.Equal(DisplayModeType.StandardMode, DisplayStateManager.Instance.CurrentDisplayMode);
			Assert.True(claims.enabled);
			Assert.False(explored.enabled);

			Tap(KeyCode.Tab);
			ProgramFixture.Frames(() => !claims.enabled);
			Assert.Equal(DisplayModeType.ExplorationMode, DisplayStateManager.Instance.CurrentDisplayMode);
			Assert.Equal("BoardLayer".Loc() + " - " + "ExplorationMode".Loc(), UnityEngine.Object.FindObjectOfType<CellInformation>().StateInfoLabel.text);
			Assert.True(explored.enabled);
		}

		/// <summary>
		/// The trade renderer's node on each trade post and the harvest renderer's link from each
		/// cell the capital harvests; Trade, chosen on Rigel's post in its right-click menu (the
		/// capital selected, its post the trader's), draws the trade line between the posts.
		/// </summary>
		[Fact]
		public void TheTradePostsGetTheirNodesAndATradeDrawsTheLineBetweenThem()
		{
			var world = _program.World;
			var ours = new HexIndex(1, 0);
			var theirs = new HexIndex(4, 1);
			world.AddTradePost(World.StationId, ours);
			world.AddTradePost(world.AddStationOf(world.AddCommander("Rigel").Id, new HexIndex(4, 0), "Rigel Prime"), theirs);
			Join();
			var trade = UnityEngine.Object.FindObjectOfType<TradeRenderer>();
			var harvest = UnityEngine.Object.FindObjectOfType<HarvestRenderer>();
			Assert.Equal(new[] { ours, theirs }, trade.GetComponentsInChildren<TradeNode>().Select(node => node.transform.position.ToHexIndex()).OrderBy(hex => hex.Q));
			Assert.NotEmpty(EmpireManager.Me.Capital.GetHarvestedCells());
			Assert.Subset(new HashSet<HexIndex>(harvest.Content.GetComponentsInChildren<HarvestNode>().Select(node => node.Position)), new HashSet<HexIndex>(EmpireManager.Me.Capital.GetHarvestedCells().Select(cell => cell.Position)));

			// The wheel turned back until Rigel's post is on screen, and a right click on it.
			Input.SetAxis("Mouse ScrollWheel", -1);
			Frames(10);
			Input.SetAxis("Mouse ScrollWheel", 0);
			Frames(100);
			var screen = RtsCamera.Instance.MainCam.WorldToScreenPoint(theirs.ToVector3());
			Input.mousePosition = screen;
			var pointer = new PointerEventData(EventSystem.current) { position = screen, button = PointerEventData.InputButton.Right };
			UnityEngine.Object.FindObjectOfType<BoardRaycaster>().Raycast(pointer, new List<RaycastResult>());
			UnityEngine.Object.FindObjectOfType<BoardEventHandler>().OnPointerDown(pointer);
			UnityEngine.Object.FindObjectOfType<BoardEventHandler>().OnPointerUp(pointer);
			CellMenuHandler.Instance.MenuPresenter.View.ChildViewElements.OfType<VerticalMenuElement>().Single(entry => entry.ItemText.text.StartsWith("Trade")).Button.onClick.Invoke();

			ProgramFixture.Frames(() => trade.GetComponentsInChildren<FlowRenderer>().Any());
			var line = trade.GetComponentsInChildren<FlowRenderer>().Single();
			Assert.Equal(new[] { ours, theirs }, new[] { line.From, line.To });
		}

		/// <summary>
		/// The capital's tooltip's close-up button, then the exit button.
		/// </summary>
		[Fact]
		public void TheStationTooltipsCloseUpShowsTheStationUntilItIsLeft()
		{
			Join();
			var capital = EmpireManager.Me.Capital;
			var tooltip = UI_PanelManager.Instance.Show<ToolTipStation>();
			tooltip.Setup(capital);
			tooltip.ToCloseUp();
			Frames(2);

			Assert.True(CloseUpRenderer.Instance.InCloseUp);
			Assert.True(OrbitCameraControl.Instance.gameObject.activeInHierarchy);
			Assert.Equal(capital.Position.ToVector3(), OrbitCameraControl.Instance.ObjectsTransform.position);
			Assert.Single(OrbitCameraControl.Instance.ObjectsTransform.Cast<Transform>());

			UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().ExitCloseUp();
			Frames(2);
			Assert.False(CloseUpRenderer.Instance.InCloseUp);
			Assert.False(OrbitCameraControl.Instance.gameObject.activeInHierarchy);
		}

		[Fact]
		public void ThePhotographicKeyHidesTheMapAndPullsTheCameraBackUntilPressedAgain()
		{
			Join();
			var generator = MapGenerator.Instance.gameObject;
			Tap(KeyCode.F12);
			Assert.False(generator.activeSelf);
			Assert.Equal(RtsCameraControl.Instance.PhotographicDistance, RtsCamera.Instance.Distance);
			Assert.Equal(Vector3.zero, RtsCamera.Instance.LookAt);
			Assert.Equal(DisplayLayerType.WarMapLayer, DisplayStateManager.Instance.CurrentDisplayLayer);

			Tap(KeyCode.F12);
			Assert.True(generator.activeSelf);
		}
	}
}
