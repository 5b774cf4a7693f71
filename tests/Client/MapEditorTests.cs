using System;
using System.IO;
using System.Linq;
using Assets.Code.ClientModel.Handlers;
using Assets.Code.MapEditor;
using Assets.Code.MapEditor.Utilities;
using Example;
using MongoDB.Bson;
using Starborne.Commons.Board;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The map editor's galaxy: generated from a seed by the editor's generator in the editor's
	/// scene, saved and exported through its menu, and loaded back by the client.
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
			for (var i = 0; i < 10; i++)
				EnginePlayer.Frame(0.016f);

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
	}
}
