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

		public MapEditorTests()
		{
			// Saves go to a folder of the test's own, not to the shipped map.
			Directory.CreateDirectory(_dataPath);
			EnginePlayer.DataPath = _dataPath;
		}

		public void Dispose()
		{
			EnginePlayer.DataPath = _oldDataPath;
			Directory.Delete(_dataPath, true);
		}

		private static ASystemTemplate StartingTemplate()
		{
			return new SolarSystemTemplate(0, "Start")
			{
				Type = SystemType.Starting,
				Weight = 1,
				Star = new Star { ContentId = 409, Position = HexIndex.Zero, Radius = 1 }
			};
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
			var job = new GenerateStartingSystemsJob(new[] { StartingTemplate() }, centroids, sectors * perSector, seed, map => result = map, status => { });
			job.Start();
			var wait = job.WaitFor();
			var deadline = DateTime.UtcNow.AddSeconds(60);
			while (wait.MoveNext() && DateTime.UtcNow < deadline)
				Thread.Sleep(1);
			Assert.NotNull(result);
			result.Initialize();
			return result;
		}

		[Fact]
		public void TheSameSeedGivesTheSameGalaxyWithTheSectorsAndStartingSystemsAskedFor()
		{
			var map = GenerateStartingSystems(80085, 4, 3);

			Assert.Equal(4, map.Sectors.Count);
			Assert.Equal(12, map.Systems.Count);
			Assert.All(map.Systems.Values, s => Assert.Equal(SystemType.Starting, s.Type));
			Assert.Equal(new[] { 0, 1, 2, 3 }, map.Systems.Values.Select(s => s.SectorId).Distinct().OrderBy(i => i));
			Assert.Equal(map.ToBson(), GenerateStartingSystems(80085, 4, 3).ToBson());
			Assert.NotEqual(map.ToBson(), GenerateStartingSystems(4242, 4, 3).ToBson());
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
