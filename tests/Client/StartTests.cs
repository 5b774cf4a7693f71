using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Assets.Code.ClientModel.Handlers;
using Assets.Code.GameStateManagement;
using GameServerStandIn;
using Prosper;
using Starborne.ClientModel.Handlers;
using Starborne.Client.Handlers;
using Starborne.Commons.Board;
using Starborne.Commons.Entities;
using Starborne.Commons.Managers;
using Starborne.GameRules;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// What the join loads before it asks the server for anything: the map and the rules, from the
	/// data files shipped with the client.
	/// </summary>
	[Collection("Engine")]
	public class StartTests : IDisposable
	{
		private readonly GameObject _root;
		private readonly string _serverFolder;
		private readonly Guid _serverId = Guid.NewGuid();

		public StartTests()
		{
			_root = new GameObject("Services");
			_root.AddComponent<NetworkRelay>();
			_root.AddComponent<JsonFileHandler>();
			_serverFolder = Path.Combine(Application.dataPath, "..", "TempServerData", _serverId.ToString());
		}

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_root);
			if (Directory.Exists(_serverFolder))
				Directory.Delete(_serverFolder, true);
		}

		[Fact]
		public void TheJoinLoadsTheShippedMap()
		{
			BoardManager.SetMap(null);

			MapLoader.Load();

			Assert.NotNull(BoardManager.GetMap());
		}

		/// <summary>
		/// The server's header names every shipped rules file by its type; the copies already on
		/// disk match their hashes, so nothing is downloaded and every loader reads its file, also
		/// the ones the client names by an alias (Cards, GameRules, UnitRules…).
		/// </summary>
		[Fact]
		public void TheRulesLoadFromTheShippedFilesUnderTheirTypeNames()
		{
			var world = new World { ServerId = _serverId };
			Directory.CreateDirectory(_serverFolder);
			foreach (var shipped in Directory.GetFiles(world.RulesFolder, "*.json"))
			{
				File.Copy(shipped, Path.Combine(_serverFolder, Path.GetFileName(shipped)));
			}

			JsonFileHandler.Instance.LoadRuleset(world.RulesHeader());

			Assert.True(JsonFileHandler.Instance.IsUpToDate());
			GameStateManager.LoadEssentials();
		}
	}
}
