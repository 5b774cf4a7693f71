using System;
using System.Reflection;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Code.Components.Renderers;
using Assets.Code.Components.Renderers.CellColor;
using Prosper;
using Prosper.Board;
using Prosper.Client.Handlers;
using Prosper.Commons.Entities;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using Prosper.Handlers;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Handlers;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The political and exploration layers of the galaxy map, painted over a small map from the
	/// client's handlers as the game joins them.
	/// </summary>
	[Collection("Engine")]
	public class PainterTests : IDisposable
	{
		private readonly GameObject _root = new GameObject("Painters");
		private readonly MissionDetectionHandler _previousHints;

		public PainterTests()
		{
			// The relay the handlers leave when the state is cleared.
			_root.AddComponent<NetworkRelay>();
			ClientServices.PopulateHandlers();
			// A handler of this test's own, so its hints don't stay for other tests.
			_previousHints = ClientServices.Replace(new MissionDetectionHandler());
		}

		public void Dispose()
		{
			ClientServices.Replace(_previousHints);
			ClientServices.ClearState();
			PlayerHandler.MyId = 0;
			UnityEngine.Object.DestroyImmediate(_root);
		}

		/// <summary>
		/// A structure claiming the cells around it.
		/// </summary>
		private class Claimant : IClaimProvider
		{
			public HexIndex Position { get; set; }
			public Player Owner { get; set; }
			public int ClaimRadius { get { return 1; } }
			public double ClaimStrength { get { return 5; } }
		}

		/// <summary>
		/// A player ruling an empire in a one-member alliance, claiming the cells around position.
		/// </summary>
		private static Alliance Join(short id, HexIndex position)
		{
			var player = new Player { Id = id };
			PlayerHandler.Instance.Add(player);
			var alliance = new Alliance("Alliance " + id) { Id = id };
			alliance.AddMember(new AllianceMember(player));
			var empire = new Empire(player) { Id = id };
			empire.SetAlliance(alliance);
			EmpireHandler.Instance.Add(empire);
			AllianceHandler.Instance.Add(alliance);
			ClaimHandler.Instance.AddClaims(new[] { new ClaimProvider(new Claimant { Position = position, Owner = player }) });
			return alliance;
		}

		private CellPainter LayerWithFade(string name)
		{
			var layer = new GameObject(name);
			layer.transform.SetParent(_root.transform);
			layer.AddComponent<MeshRenderer>().material = new Material(MaterialAsset());
			layer.AddComponent<StateActivatorMaterial>();
			return layer.AddComponent<CellPainter>();
		}

		/// <summary>
		/// The layer's material asset; the engine stand-in only copies materials, so the asset is
		/// made empty here.
		/// </summary>
		private static Material MaterialAsset()
		{
			var asset = (Material)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Material));
			typeof(Material).GetField("properties", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(asset, new System.Collections.Generic.Dictionary<int, object>());
			typeof(Material).GetField("keywords", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(asset, new System.Collections.Generic.HashSet<string>());
			return asset;
		}

		private static ColorSwatch Swatch(Color color)
		{
			var swatch = ScriptableObject.CreateInstance<ColorSwatch>();
			swatch.Color = color;
			return swatch;
		}

		[Fact]
		public void HoveringAnAllianceColoursTheOthersByItsRelationsWithThem()
		{
			// The colours the map's widget generator holds; it stays disabled, as only its swatches
			// are read.
			_root.SetActive(false);
			var widgets = _root.AddComponent<MapWidgetGenerator>();
			widgets.enabled = false;
			widgets.StrategicHexNeutralColor = Swatch(Color.gray);
			widgets.StrategicHexRivalColor = Swatch(Color.red);
			widgets.StrategicHexAlliedColor = Swatch(Color.green);
			_root.AddComponent<MoveOnBoardPointer>();
			var claims = _root.AddComponent<ClaimPainter>();
			claims.PlayerPainter = LayerWithFade("Player");
			claims.AlliancePainter = LayerWithFade("Alliance");
			claims.PoliticalAlliancePainter = LayerWithFade("Political");
			claims.TacticalAlliancePainter = LayerWithFade("Tactical");
			claims.SectorPainter = LayerWithFade("Sector");
			claims.ConflictPainter = LayerWithFade("Conflict");
			_root.AddComponent<PoliticalPainter>();
			_root.SetActive(true);

			var ours = Join(1, new HexIndex(-5, 0));
			var theirs = Join(2, HexIndex.Zero);
			Join(3, new HexIndex(5, 0));
			PlayerHandler.Instance.SetMyId(1);
			theirs.SetRelation(ours, AllianceRelationType.Rival);

			// The pointer comes to rest over their cells.
			var hover = (Action<HexIndex>)typeof(MoveOnBoardPointer).GetField("OnChangeSnappedHexEvent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MoveOnBoardPointer.Instance);
			hover(new HexIndex(0, 1));

			var political = claims.PoliticalAlliancePainter;
			Assert.Equal((Color32)Color.green, political.LookupColorAt(new HexIndex(1, 0)));
			Assert.Equal((Color32)Color.red, political.LookupColorAt(new HexIndex(-5, 0)));
			Assert.Equal((Color32)Color.gray, political.LookupColorAt(new HexIndex(5, 1)));
			Assert.Equal(new Color32(0, 0, 0, 0), political.LookupColorAt(new HexIndex(0, 5)));
			Assert.True(political.IsHighlightedAt(HexIndex.Zero));
			Assert.False(political.IsHighlightedAt(new HexIndex(5, 0)));
		}

		[Fact]
		public void MissionHintsShadeTheirCellsFurtherAlongTheGradientWhereTheyOverlap()
		{
			var cells = _root.AddComponent<CellPainter>();
			_root.SetActive(false);
			var painter = _root.AddComponent<ExplorationPainter>();
			painter.Painter = cells;
			painter.HintGradientIndices = new[] { 4, 5 };
			_root.SetActive(true);

			MissionDetectionHandler.Instance.Add(
				new MissionHint(HexIndex.Zero, 1),
				new MissionHint(new HexIndex(1, 0), 1),
				new MissionHint(new HexIndex(1, 0), 1));

			Assert.Equal(4f, cells.GetCellAt(new HexIndex(-1, 0)).ColorIndex);
			// Two hints reach (0,0); three reach (1,0), past the gradient's last entry.
			Assert.Equal(5f, cells.GetCellAt(HexIndex.Zero).ColorIndex);
			Assert.Equal(5f, cells.GetCellAt(new HexIndex(1, 0)).ColorIndex);
			Assert.Equal(0f, cells.GetCellAt(new HexIndex(5, 0)).ColorIndex);
		}
	}
}
