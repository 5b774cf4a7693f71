using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Assets.Code.ClientModel.Handlers;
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
			var header = new RulesetHeader(_serverId);
			Directory.CreateDirectory(_serverFolder);
			foreach (var shipped in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "Rules"), "*.json"))
			{
				var type = (JsonFileType)Enum.Parse(typeof(JsonFileType), Path.GetFileNameWithoutExtension(shipped));
				File.Copy(shipped, Path.Combine(_serverFolder, Path.GetFileName(shipped)));
				header.Files[type] = new JsonFileInfo(type, "http://127.0.0.1:9/" + Path.GetFileName(shipped), Md5(shipped));
			}

			JsonFileHandler.Instance.LoadRuleset(header);

			Assert.True(JsonFileHandler.Instance.IsUpToDate());
			RuleSetHandler.LoadGameEvents();
			RuleSetHandler.LoadCards();
			RuleSetHandler.LoadGameRules();
			RuleSetHandler.LoadCellContent();
			RuleSetHandler.LoadAttributeDefinitions();
			RuleSetHandler.LoadStationRules();
			RuleSetHandler.LoadBuildingRules();
			RuleSetHandler.LoadOutpostRules();
			RuleSetHandler.LoadUnitRules();
			RuleSetHandler.LoadAchievementDefinitions();
		}

		private static string Md5(string path)
		{
			using (var md5 = MD5.Create())
			using (var stream = File.OpenRead(path))
			{
				return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
			}
		}
	}
}
