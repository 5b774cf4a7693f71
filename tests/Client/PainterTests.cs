using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Renderers;
using Assets.Code.Components.Renderers.CellColor;
using Example;
using GameServerStandIn;
using Prosper;
using Prosper.Entities.Alliances;
using Starborne.Client.Handlers;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The cell painters of the Game scene as the start program builds it, once the user has
	/// joined: the political layer coloured from the hovered alliance's relations, and the
	/// exploration layer's colour of the world's star mission.
	/// </summary>
	[Collection("Engine")]
	public class PainterTests : IDisposable
	{
		private static readonly HexIndex RigelStation = new HexIndex(4, 0);
		private static readonly HexIndex DenebStation = new HexIndex(-4, 0);
		private static readonly HexIndex StarMission = new HexIndex(2, 2);

		private readonly World _world = new World { ServerId = Guid.NewGuid() };
		private readonly ProgramFixture _program;

		public PainterTests()
		{
			_world.AddStationOf(_world.AddCommander("Rigel").Id, RigelStation, "Rigel Prime");
			_world.AddStationOf(_world.AddCommander("Deneb").Id, DenebStation, "Deneb Prime");
			_world.AddStarMission(StarMission, 1);
			_program = new ProgramFixture(_world);
			ProgramFixture.Play(new User(User.SignUpSignInAndJoin("lyra@example.com", "secret-1", "Lyra")));
			// The camera glides to the capital.
			ProgramFixture.Frames(() => RtsCamera.Instance.LookAt == Vector3.zero);
		}

		public void Dispose()
		{
			_program.Dispose();
		}

		/// <summary>
		/// The pointer on the hex where the camera shows it: the board's raycaster says what hex is
		/// under it, which the painters' hover follows.
		/// </summary>
		private static void Point(HexIndex hex)
		{
			var screen = RtsCamera.Instance.MainCam.WorldToScreenPoint(hex.ToVector3());
			Input.mousePosition = new Vector3(screen.x, screen.y, 0);
			UnityEngine.Object.FindObjectOfType<BoardRaycaster>().Raycast(new PointerEventData(EventSystem.current) { position = screen }, new List<RaycastResult>());
			EnginePlayer.Frame(0.02f);
		}

		/// <summary>
		/// Each commander founds an alliance; the player's sets Rigel's as a rival (as the relations
		/// list's action asks); with the pointer on the player's cells, Rigel's alliance shows as a
		/// rival, the player's own as allied, Deneb's as neutral, and only the player's is lit.
		/// </summary>
		[Fact]
		public void HoveringAnAllianceColoursTheOthersByItsRelationsWithThem()
		{
			var alliances = new[] { "Lyra", "Rigel", "Deneb" }.Select(name => _world.FoundAlliance(PlayerManager.Named(name).Id, name + "'s Pact")).ToArray();
			ProgramFixture.Frames(() => alliances.All(alliance => AllianceHandler.Instance.Get(alliance.Id) != null) && Player.Me.Alliance() != null);
			AllianceHandler.Instance.RequestAddRelation(alliances[1].Id, AllianceRelationType.Rival);
			ProgramFixture.Frames(() => Player.Me.Alliance().GetRelationWith(AllianceHandler.Instance.Get(alliances[1].Id)) == AllianceRelationType.Rival);

			Point(new HexIndex(0, 1));

			var political = ClaimPainter.Instance.PoliticalAlliancePainter;
			var widgets = MapWidgetGenerator.Instance;
			Assert.Equal((Color32)widgets.StrategicHexRivalColor.Color, political.LookupColorAt(RigelStation));
			Assert.Equal((Color32)widgets.StrategicHexAlliedColor.Color, political.LookupColorAt(HexIndex.Zero));
			Assert.Equal((Color32)widgets.StrategicHexNeutralColor.Color, political.LookupColorAt(DenebStation));
			Assert.True(political.IsHighlightedAt(HexIndex.Zero));
			Assert.False(political.IsHighlightedAt(RigelStation));
		}

		/// <summary>
		/// Missions come first among the exploration layer's colours: the star mission's cell has
		/// the mission colour.
		/// </summary>
		[Fact]
		public void TheExplorationLayerMarksAStarMissionsCell()
		{
			var exploration = UnityEngine.Object.FindObjectOfType<ExplorationPainter>();

			Assert.Equal(exploration.MissionColorIndex, exploration.Painter.GetCellAt(StarMission).ColorIndex);
		}
	}
}
