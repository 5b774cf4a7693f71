using System;
using System.Reflection;
using Assets.Code.Components.Renderers.CellColor;
using Assets.Code.MapEditor.Painters;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// What the galaxy map view would show: the colour layers the painters write over the cells.
	/// </summary>
	[Collection("Engine")]
	public class MapViewTests : IDisposable
	{
		private readonly GameObject _root = new GameObject("Map view");

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_root);
		}

		/// <summary>
		/// Sets a serialized field as the scene would.
		/// </summary>
		private static void Serialize(object target, string field, object value)
		{
			typeof(AMapEditorPainter).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		private static SolarSystem SolarSystemAt(int id, SystemType type, HexIndex center)
		{
			var star = new Star { Position = center, Radius = 1 };
			return new SolarSystem { ID = id, Type = type, Star = star };
		}

		[Fact]
		public void SystemTypeModeColoursEachSystemByItsTypeWithStartingLocationsOverIt()
		{
			var high = SolarSystemAt(1, SystemType.HighYield, HexIndex.Zero);
			high.Star.AddBody(new StartingLocation { Position = new HexIndex(2, 0) });
			var low = SolarSystemAt(2, SystemType.LowYield, new HexIndex(10, 0));
			var map = new Map();
			map.Systems[1] = high;
			map.Systems[2] = low;
			map.Initialize();

			var cells = _root.AddComponent<CellPainter>();
			var painter = _root.AddComponent<SystemTypePainter>();
			Serialize(painter, "_sectorPainter", cells);
			Serialize(painter, "_lowYieldPainterIndex", 2f);
			Serialize(painter, "_highYieldPainterIndex", 3f);
			Serialize(painter, "_startingLocationPainterIndex", 5f);

			painter.DisplayMap(map);

			Assert.Equal(3f, cells.GetCellAt(new HexIndex(1, 0)).ColorIndex);
			Assert.Equal(1, cells.GetCellAt(new HexIndex(1, 0)).HoverIndex);
			Assert.Equal(5f, cells.GetCellAt(new HexIndex(2, 0)).ColorIndex);
			Assert.Equal(2f, cells.GetCellAt(new HexIndex(10, -1)).ColorIndex);
			Assert.Equal(2, cells.GetCellAt(new HexIndex(10, -1)).HoverIndex);
			Assert.Equal(0f, cells.GetCellAt(new HexIndex(5, 0)).ColorIndex);

			// Hovering a system lights its cells only.
			painter.Highlight(low, map);
			Assert.True(cells.IsHighlightedAt(new HexIndex(11, 0)));
			Assert.False(cells.IsHighlightedAt(HexIndex.Zero));

			// An edit repaints the touched cells without a hover group.
			high.Type = SystemType.LowYield;
			painter.UpdateMap(map, new[] { HexIndex.Zero });
			Assert.Equal(2f, cells.GetCellAt(HexIndex.Zero).ColorIndex);
			Assert.Equal(0, cells.GetCellAt(HexIndex.Zero).HoverIndex);
		}
	}
}
