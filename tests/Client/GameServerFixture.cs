using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Assets.Code.ClientModel.Handlers;
using Assets.Code.Components.Interface;
using Assets.Code.GameStateManagement;
using GameServerStandIn;
using Prosper;
using Prosper.ClientModel;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Entities;
using Starborne.Commons.Managers;
using Starborne.Commons.Networking;
using Starborne.GameRules;
using Starborne.WebCore.Common.ResponseModels;
using UnityEngine;

namespace Tests.Client
{
	/// <summary>
	/// A game-server stand-in on its own port with the account's commander (and any other
	/// commanders named), the client's NetworkRelay connected to it, the shipped rules loaded and
	/// the player, empire and station handlers filled as the loading state does, then
	/// ClientServices.InitializeHandlers; frames are run by the engine stand-in.
	/// </summary>
	public sealed class GameServerFixture : IDisposable
	{
		private static int _nextPort = 6700;

		private readonly GameObject _root;
		private readonly Guid _serverId = Guid.NewGuid();

		public GameServerFixture(params string[] otherCommanders)
			: this(RoleType.PLAYER, otherCommanders)
		{
		}

		/// <summary>
		/// Connects in the given role, as the server list's "join" or "join as Game Master" does.
		/// </summary>
		public GameServerFixture(RoleType role, params string[] otherCommanders)
		{
			var port = System.Threading.Interlocked.Increment(ref _nextPort);
			World = new World();
			Server = new GameServer(World, "127.0.0.1:" + port);
			Server.Start();
			World.CreatePlayer("Vega");
			foreach (var name in otherCommanders)
			{
				World.AddCommander(name);
			}
			_root = new GameObject("NetworkRelay");
			_root.AddComponent<NetworkRelay>();
			_root.AddComponent<JsonFileHandler>();
			_root.AddComponent<DisplayStateManager>();
			LoadShippedRules();
			NetworkRelay.Instance.StartConnectionProcess(
				new ServerModel { IpAddress = "127.0.0.1", Port = port, ServerName = "Test", ServerStatus = ServerStatus.Online },
				role);
			Frames();
			// The join's order: the player's id, then players, empires and stations, then the handlers.
			PlayerHandler.Instance.SetMyId(World.PlayerId);
			PlayerHandler.Instance.AddRange(new[] { World.NewPlayer() }.Concat(World.Commanders).ToArray());
			EmpireHandler.Instance.AddRange(new[] { World.NewEmpire() }.Concat(World.Commanders.Select(World.NewEmpireOf)).ToArray());
			StationHandler.Instance.AddStations(World.NewStation());
			ClientServices.InitializeHandlers();
		}

		public World World { get; private set; }

		public GameServer Server { get; private set; }

		public void Dispose()
		{
			ClientServices.ClearState();
			// Clearing leaves the notification, profile and vision listeners on this relay; the game
			// keeps one relay, a test makes a new one.
			GameStateHandler.Instance.Shutdown();
			PlayerProfileHandler.Instance.Shutdown();
			VisionHandler.Instance.Shutdown();
			NetworkRelay.Instance.DisconnectPeer();
			UnityEngine.Object.DestroyImmediate(_root);
			Server.Stop();
			Directory.Delete(Path.Combine(Application.dataPath, "..", "TempServerData", _serverId.ToString()), true);
		}

		/// <summary>
		/// The shipped rules files stand for the server's copies (their hashes match, so nothing is
		/// downloaded), loaded as the join loads them.
		/// </summary>
		private void LoadShippedRules()
		{
			World.ServerId = _serverId;
			var folder = Path.Combine(Application.dataPath, "..", "TempServerData", _serverId.ToString());
			Directory.CreateDirectory(folder);
			foreach (var shipped in Directory.GetFiles(World.RulesFolder, "*.json"))
			{
				File.Copy(shipped, Path.Combine(folder, Path.GetFileName(shipped)));
			}
			JsonFileHandler.Instance.LoadRuleset(World.RulesHeader());
			GameStateManager.LoadEssentials();
		}

		/// <summary>
		/// Runs the action with the capital's cell selected, as a click on it selects it, and
		/// destroys the scene's roots given afterwards.
		/// </summary>
		public void WithCapitalSelected(Action action, params GameObject[] scene)
		{
			MapLoader.Load();
			Prosper.UI.CellSelector.SelectCell(Prosper.Board.Cell.At(World.StationPosition));
			try
			{
				action();
			}
			finally
			{
				Prosper.UI.CellSelector.DeselectCell();
				foreach (var root in scene.Reverse())
				{
					UnityEngine.Object.DestroyImmediate(root);
				}
			}
		}

		public void Frames(int count = 3)
		{
			for (var i = 0; i < count; i++)
			{
				EnginePlayer.Frame(0.02f);
			}
		}
	}
}
