using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Code.ClientModel.Handlers;
using Assets.Code.MapEditor;
using Assets.Code.MapEditor.Generation;
using Assets.Code.MapEditor.Templates;
using Assets.Code.MapEditor.Utilities;
using MongoDB.Bson;
using Prosper;
using Starborne.Commons.Board;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The map editor's galaxy: generated from a seed by the editor's jobs, saved and exported
	/// through its map handler, and loaded back by the client.
	/// </summary>
	[Collection("Engine")]
	public class MapEditorTests : IDisposable
	{
		private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "MapEditorTests", Guid.NewGuid().ToString());
		private readonly string _oldDataPath = EnginePlayer.DataPath;

		private readonly GameObject _root;

		public MapEditorTests()
		{
			// Saves go to a folder of the test's own, not to the shipped map; the editor's content
			// types and system templates (one starting, one low-yield star) are the shipped ones.
			var folder = Path.Combine(_dataPath, "StreamingAssets", "Map");
			Directory.CreateDirectory(folder);
			foreach (var file in new[] { "CellContentTypes.json", "SystemTemplates.bytes" })
				File.Copy(Path.Combine(Application.streamingAssetsPath, "Map", file), Path.Combine(folder, file));
			EnginePlayer.DataPath = _dataPath;
			_root = new GameObject("Map editor");
			_root.AddComponent<SystemTemplateManager>();
		}

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_root);
			EnginePlayer.DataPath = _oldDataPath;
			Directory.Delete(_dataPath, true);
		}

		/// <summary>
		/// Waits for a job through its coroutine, as the generator does.
		/// </summary>
		private static void Run(ThreadedJob job)
		{
			job.Start();
			var wait = job.WaitFor();
			var deadline = DateTime.UtcNow.AddSeconds(60);
			while (wait.MoveNext() && DateTime.UtcNow < deadline)
				Thread.Sleep(1);
		}

		/// <summary>
		/// Runs the starting-systems stage as the generator does: sector hexes drawn from the seed
		/// between radius 30 and 290, the job waited for through its coroutine.
		/// </summary>
		private static Map GenerateStartingSystems(int seed, int sectors, int perSector)
		{
			var r = new System.Random(seed);
			var min = HexIndex.GetSurfaceArea(30);
			var max = HexIndex.GetSurfaceArea(290);
			var centroids = Enumerable.Range(0, sectors).Select(i => new HexIndex(r.Next(min, max))).ToList();
			Map result = null;
			Run(new GenerateStartingSystemsJob(SystemTemplateManager.GetTemplates().Where(t => t.Type == SystemType.Starting), centroids, sectors * perSector, seed, map => result = map, status => { }));
			Assert.NotNull(result);
			result.Initialize();
			return result;
		}

		/// <summary>
		/// The whole chain the generator runs: starting systems, the heatmap over them, then the
		/// other systems placed by it.
		/// </summary>
		private static Map Generate(int seed, int sectors, int perSector, int others)
		{
			var map = GenerateStartingSystems(seed, sectors, perSector);
			Heatmap heatmap = null;
			Run(new GenerateHeatmapJob(map, h => heatmap = h, status => { }));
			Assert.NotNull(heatmap);
			Map result = null;
			Run(new GenerateMapJob(SystemTemplateManager.GetTemplates().Where(t => t.Type != SystemType.Starting), map, heatmap, others, seed, m => result = m, status => { }));
			Assert.NotNull(result);
			return result;
		}

		[Fact]
		public void TheSameSeedGivesTheSameGalaxyWithTheSectorsAndStartingSystemsAskedFor()
		{
			var map = Generate(80085, 4, 3, 5);

			Assert.Equal(4, map.Sectors.Count);
			var starting = map.Systems.Values.Where(s => s.Type == SystemType.Starting).ToList();
			Assert.Equal(12, starting.Count);
			Assert.Equal(new[] { 0, 1, 2, 3 }, starting.Select(s => s.SectorId).Distinct().OrderBy(i => i));
			Assert.Equal(5, map.Systems.Values.Count(s => s.Type == SystemType.LowYield));
			Assert.Equal(map.ToBson(), Generate(80085, 4, 3, 5).ToBson());
			Assert.NotEqual(map.ToBson(), Generate(4242, 4, 3, 5).ToBson());
		}

		[Fact]
		public void ASavedMapLoadsBackEqualAndLoadsInTheClient()
		{
			var map = GenerateStartingSystems(7, 2, 2);
			MapHandler.Instance.SetMap(map, false);

			MapHandler.Instance.Save();
			MapHandler.Instance.SaveAs();

			Assert.Equal(map.ToBson(), MapManager.GetMap().ToBson());
			BoardManager.SetMap(null);
			MapLoader.Load();
			Assert.Equal(map.ToBson(), BoardManager.GetMap().ToBson());
		}
	}
}
