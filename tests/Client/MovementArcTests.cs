using System;
using System.Collections.Generic;
using Assets.Code.Components.Interface;
using Prosper;
using Prosper.Board;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Board;
using Starborne.Commons.Board.Galaxy;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using UnityCode;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The arcs the galaxy map shows for fleet movements, as the movement handler learns of them.
	/// </summary>
	[Collection("Engine")]
	public class MovementArcTests : IDisposable
	{
		private readonly GameObject _root = new GameObject("Movements");
		private readonly GameObject _prefab = new GameObject("Arc");
		private readonly SimpleMovementRenderer _renderer;
		private readonly MovementEventHandler _movements = new MovementEventHandler();

		public MovementArcTests()
		{
			CellContentProperties.Init(new List<CellContentType> { new CellContentType { Id = 0, Type = ContentType.Empty } });
			BoardManager.SetMap(new Map());

			// The prefab stays inactive, as a prefab asset does.
			_prefab.SetActive(false);
			_prefab.AddComponent<MeshFilter>();
			_prefab.AddComponent<MeshRenderer>();
			var arc = _prefab.AddComponent<SimpleMovement>();
			arc.FormationWidgetConfig = new ChildViewElement { Use = false };
			arc.TargetVisuals = new GameObject("Target").transform;
			arc.TargetVisuals.SetParent(_prefab.transform);

			_renderer = _root.AddComponent<SimpleMovementRenderer>();
			_renderer.MovementPrefab = arc;
		}

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_root);
			UnityEngine.Object.DestroyImmediate(_prefab);
		}

		[Fact]
		public void AFleetMovementGetsItsArcUntilItEnds()
		{
			var mover = new SimpleMover { Position = new HexIndex(1, 2), Destination = new HexIndex(4, 0), Type = MovementType.Assault };
			var movement = new MovementEvent(Player.None, mover) { Id = 7 };

			_movements.Add(movement);

			var arc = _renderer.GetArc(movement);
			Assert.NotNull(arc);
			Assert.Same(movement, arc.Movement);
			// The target cell is empty, so its marker shows there.
			Assert.True(arc.TargetVisuals.gameObject.activeSelf);
			Assert.Equal(new HexIndex(4, 0).ToVector3(), arc.TargetVisuals.position);

			_movements.ClearAllEntries();
			EnginePlayer.Frame(0.02f);

			Assert.Null(_renderer.GetArc(movement));
			Assert.True(arc == null);
		}
	}
}
