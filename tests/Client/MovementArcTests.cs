using System;
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Example;
using GameServerStandIn;
using Prosper;
using Starborne.ClientModel.Handlers;
using UnityCode;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The arcs the Game scene's movement renderer, as the start program builds it, shows for the
	/// movements the client learns of.
	/// </summary>
	[Collection("Engine")]
	public class MovementArcTests : IDisposable
	{
		private static readonly HexIndex FarReach = new HexIndex(3, 0);

		private readonly ProgramFixture _program;

		public MovementArcTests()
		{
			var world = new World { ServerId = Guid.NewGuid() };
			world.AddStation(FarReach, "Far Reach", new DynamicResource(500, 500, 500, 500));
			_program = new ProgramFixture(world);
			ProgramFixture.Play(new User(User.SignUpSignInAndJoin("altair@example.com", "secret-1", "Altair")));
		}

		public void Dispose()
		{
			_program.Dispose();
		}

		/// <summary>
		/// Freight sent from the freight panel to the other station: its arc, with the target's
		/// marker on the station's cell hidden, until it lands.
		/// </summary>
		[Fact]
		public void AMovementGetsItsArcUntilItEnds()
		{
			UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().ToggleFreightManagementPanel();
			var panel = ProgramFixture.Shown<FreightManagementPanel>();
			var presenter = panel.GetComponent<FreightManagementPanelPresenter>();
			presenter.InputTransferDestination(panel.DropdownTo.value = panel.DropdownTo.options.FindIndex(option => option.text == "Far Reach"));
			panel.MetalSlider.value = 100;
			presenter.InputTransferAmounts();
			presenter.InputTransferRequest();
			ProgramFixture.Frames(() => MovementEventHandler.Instance.GetMovementEventsTo(FarReach).Any());

			var movement = MovementEventHandler.Instance.GetMovementEventsTo(FarReach).Single();
			var arc = SimpleMovementRenderer.Instance.GetArc(movement);
			Assert.Same(movement, arc.Movement);
			Assert.False(arc.TargetVisuals.gameObject.activeSelf);

			ProgramFixture.Frames(() => !MovementEventHandler.Instance.GetAllMovements().Any());
			ProgramFixture.Frames(() => arc == null);
			Assert.Null(SimpleMovementRenderer.Instance.GetArc(movement));
		}
	}
}
