using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Code.ClientModel.Handlers;
using Assets.Code.Components.Interface;
using Assets.Code.Components.UI;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Example;
using GameServerStandIn;
using Prosper;
using Prosper.ClientModel;
using Starborne.Client.Assets.Code;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.ClientModel.Handlers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServiceStandIn;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The client from its start as the start program runs it: the game-server and web-service
	/// stand-ins on ports of their own, the scenes registered and the boot scene's services; the
	/// user's part is played through frames. Disposing shuts the client down and unloads its
	/// scenes, as the next test starts anew.
	/// </summary>
	public sealed class ProgramFixture : IDisposable
	{
		private static int _nextPort = 6900;

		private static float _clickTime;

		private readonly GameObject[] _boot;
		private readonly string _apiUrl = ClientConfig.ApiUrl;

		public ProgramFixture(World world)
		{
			World = world;
			GameServer = new GameServer(world, "127.0.0.1:" + Interlocked.Increment(ref _nextPort));
			// The web service on a port of its own too.
			ClientConfig.ApiUrl = "http://127.0.0.1:" + Interlocked.Increment(ref _nextPort);
			WebService = Program.StartServers(GameServer);
			Scenes.Register();
			_boot = Program.Boot();
		}

		/// <summary>
		/// The program played to Playing by a new account that signs up, signs in and creates the
		/// commander named.
		/// </summary>
		public static ProgramFixture Joined(World world, string email, string password, string commander)
		{
			var program = new ProgramFixture(world);
			try
			{
				Play(new User(User.SignUpSignInAndJoin(email, password, commander)));
			}
			catch
			{
				program.Dispose();
				throw;
			}
			return program;
		}

		public World World { get; private set; }

		public GameServer GameServer { get; private set; }

		public WebService WebService { get; private set; }

		public void Dispose()
		{
			try
			{
				// The boot services go while the scene is there (the state manager clears the
				// handlers, which use the scene); the relay goes last, the scene's panels leave it.
				var relay = NetworkRelay.Instance;
				// Clearing leaves the notification, profile and vision listeners on this relay.
				ClientServices.ClearState();
				GameStateHandler.Instance.Shutdown();
				PlayerProfileHandler.Instance.Shutdown();
				VisionHandler.Instance.Shutdown();
				relay.DisconnectPeer();
				foreach (var root in _boot.Reverse().Where(root => root != relay.gameObject))
					UnityEngine.Object.DestroyImmediate(root);
				foreach (var name in new[] { "Login", "Game" })
				{
					var scene = SceneManager.GetSceneByName(name);
					if (scene.IsValid())
						SceneManager.UnloadSceneAsync(scene);
				}
				EnginePlayer.Frame(0.02f);
				UnityEngine.Object.DestroyImmediate(relay.gameObject);
			}
			finally
			{
				// The board's pointer state as a new process starts with it (a click's release
				// leaves it without interaction until the next press on the map).
				BoardEventHandler.HasInteraction = true;
				EnginePlayer.SceneBuilders.Remove("Login");
				EnginePlayer.SceneBuilders.Remove("Game");
				WebService.Stop();
				GameServer.Stop();
				ClientConfig.ApiUrl = _apiUrl;
				var rules = Path.Combine(Application.dataPath, "..", "TempServerData", World.ServerId.ToString());
				if (Directory.Exists(rules))
					Directory.Delete(rules, true);
			}
		}

		/// <summary>
		/// Runs frames, the user acting in each, until done holds; the web answers come over HTTP.
		/// </summary>
		public static void Play(User user, Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
			{
				EnginePlayer.Frame(0.02f);
				user.Act();
				Thread.Sleep(2);
			}
			Assert.True(done());
		}

		public static void Play(User user)
		{
			Play(user, () => user.Done);
		}

		/// <summary>
		/// Runs frames until done holds.
		/// </summary>
		public static void Frames(Func<bool> done)
		{
			Play(new User(new Func<bool>[0]), done);
		}

		/// <summary>
		/// Runs the number of frames.
		/// </summary>
		public static void Frames(int count)
		{
			for (var i = 0; i < count; i++)
				EnginePlayer.Frame(0.02f);
		}

		/// <summary>
		/// The panel of the type shown, after the frames that show it.
		/// </summary>
		public static T Shown<T>() where T : AViewElement
		{
			Func<T> shown = () => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(panel => panel.ToggledOn);
			Frames(() => shown() != null);
			return shown();
		}

		/// <summary>
		/// A press and release of the button with the pointer on the hex: the engine asks the
		/// board's raycaster what is under the pointer and hands the board handler the events.
		/// The hex must be where the camera shows it.
		/// </summary>
		public static void ClickHex(HexIndex hex, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
		{
			var position = RtsCamera.Instance.MainCam.WorldToScreenPoint(hex.ToVector3());
			Input.mousePosition = position;
			// The pointer rests on the hex for a few frames first (a ghost arrow follows it).
			var raycaster = UnityEngine.Object.FindObjectOfType<BoardRaycaster>();
			raycaster.Raycast(new PointerEventData(EventSystem.current) { position = position }, new List<RaycastResult>());
			Frames(3);
			// Clicks a second apart, so two are never a double click.
			var pointer = new PointerEventData(EventSystem.current) { position = position, button = button, clickTime = _clickTime += 1 };
			raycaster.Raycast(pointer, new List<RaycastResult>());
			var board = UnityEngine.Object.FindObjectOfType<BoardEventHandler>();
			board.OnPointerDown(pointer);
			board.OnPointerUp(pointer);
			EnginePlayer.Frame(0.02f);
		}

		/// <summary>
		/// A click on an inventory tab: its toggle on, and the toggle's listener.
		/// </summary>
		public static void ClickTab(InventoryPanel inventory, PanelNavigationItem tab)
		{
			var toggle = tab.GetComponent<ToggleCustom>();
			toggle.isOn = true;
			inventory.GetComponent<InventoryPanelPresenter>().OnToggleClicked(toggle);
		}
	}
}
