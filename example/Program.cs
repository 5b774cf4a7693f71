// The start: does the engine's part and no more. It starts the stand-in servers, creates the
// persistent root objects of the boot scene (the ones that survive scene loads), builds each
// scene's root objects when the client loads it, and runs frames. The user's part (User.cs) signs
// in, picks the server, creates a commander there and plays; with "drop" after the seconds, the
// server then drops the client and the user reconnects. Everything printed comes from the
// client's own logger.
using System;
using System.Globalization;
using Assets.Code;
using Assets.Code.Components.Interface.InputControl;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts;
using GameServerStandIn;
using Prosper;
using Starborne.Client.Assets.Code;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Client.Handlers;
using UnityEngine;
using WebServiceStandIn;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Runs the client for the given number of seconds (default 30). With "drop" after them,
		/// the game server drops the client once it plays, and the user reconnects. With "editor"
		/// and a seed, runs the map editor instead.
		/// </summary>
		public static int Main(string[] args)
		{
			// "editor SEED": the map editor's scene instead, generating a galaxy from the seed and
			// saving it as the game's map.
			if (args.Length > 1 && args[0] == "editor")
			{
				MapEditorScene.Register();
				MapEditorScene.Open();
				return MapEditorScene.GenerateGalaxy(int.Parse(args[1], CultureInfo.InvariantCulture)) != null ? 0 : 1;
			}
			var seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : 30;
			var drop = args.Length > 1 && args[1] == "drop";

			// A fresh world: the new account creates its commander on this server.
			var gameServer = new GameServer(new World());
			var webService = StartServers(gameServer);
			Scenes.Register();
			Boot();

			var user = new User(User.SignUpSignInAndJoin("vega@example.com", "secret-1", "Vega"));
			var end = DateTime.UtcNow.AddSeconds(seconds);
			EnginePlayer.Run(() =>
			{
				user.Act();
				if (drop && user.Done)
				{
					drop = false;
					gameServer.DropAll();
					user = new User(User.Reconnect());
				}
				return DateTime.UtcNow >= end;
			});

			webService.Stop();
			gameServer.Stop();
			return 0;
		}

		/// <summary>
		/// Starts the game server and the web service that lists it, at the client's web address.
		/// </summary>
		public static WebService StartServers(GameServer gameServer)
		{
			gameServer.Start();
			var webService = new WebService(ClientConfig.ApiUrl, gameServer.Address);
			webService.Start();
			return webService;
		}

		/// <summary>
		/// The boot scene: services that live for the whole run. The panel manager and the UI
		/// manager are among them: each scene hands its panels to the one panel manager as it
		/// loads, while the scene before it is still there; so is the input controller, which
		/// drops its context history as a scene unloads and has started before a scene's views
		/// assign their input contexts as they wake.
		/// </summary>
		public static GameObject[] Boot()
		{
			return new[]
			{
				Scenes.UiManager(),
				Scenes.Root("InputController", typeof(InputController)),
				new GameObject("UI_PanelManager", typeof(UI_PanelManager)),
				new GameObject("NetworkRelay", typeof(NetworkRelay)),
				new GameObject("WebCoreService", typeof(WebCoreService)),
				new GameObject("JsonFileHandler", typeof(JsonFileHandler)),
				new GameObject("AssetBundleLoader", typeof(AssetBundleLoader)),
				Scenes.ImageHandler(),
				new GameObject("GameStateManager", typeof(GameStateManager)),
				new GameObject("SceneManagement", typeof(SceneManagement)),
			};
		}
	}
}
