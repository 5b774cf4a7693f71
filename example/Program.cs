// The start: does the engine's part and no more. It starts the stand-in servers, creates the
// persistent root objects of the boot scene (the ones that survive scene loads), builds the Login
// scene's root objects when the client loads it, and runs frames. Everything printed comes from
// the client's own logger.
using System;
using System.Globalization;
using Assets.Code;
using Assets.Code.GameStateManagement;
using GameServerStandIn;
using Prosper;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Client.Handlers;
using UnityEngine;
using WebServiceStandIn;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Runs the client for the given number of seconds (default 30).
		/// </summary>
		public static int Main(string[] args)
		{
			var seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : 30;

			var gameServer = new GameServer(new World());
			gameServer.Start();
			var webService = new WebService(WebService.DefaultUrl, GameServer.DefaultAddress);
			webService.Start();

			Scenes.Register();

			// The boot scene: services that live for the whole run.
			new GameObject("NetworkRelay").AddComponent<NetworkRelay>();
			new GameObject("WebCoreService").AddComponent<WebCoreService>();
			new GameObject("JsonFileHandler").AddComponent<JsonFileHandler>();
			new GameObject("AssetBundleLoader").AddComponent<AssetBundleLoader>();
			new GameObject("GameStateManager").AddComponent<GameStateManager>();
			new GameObject("SceneManagement").AddComponent<SceneManagement>();

			var end = DateTime.UtcNow.AddSeconds(seconds);
			EnginePlayer.Run(() => DateTime.UtcNow >= end);

			webService.Stop();
			gameServer.Stop();
			return 0;
		}
	}
}
