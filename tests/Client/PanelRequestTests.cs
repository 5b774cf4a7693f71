using System;
using System.Linq;
using Assets.Code.Components.UI.Movements;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.FleetManagement;
using Assets.UI_Resources.UI_Scripts.Panels.FleetOperations;
using Assets.UI_Resources.UI_Scripts.Panels.GameEvent_Window;
using Example;
using GameServerStandIn;
using Prosper;
using Prosper.Board;
using Prosper.Handlers;
using Starborne.Client.Handlers;
using Starborne.Client.UI;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.GameRules.Units;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.Client.ProgramFixture;

namespace Tests.Client
{
	/// <summary>
	/// The fleet dialogs and list, the station settings and the event panel as the start program
	/// runs them: the user signs up, joins and plays, then clicks the game scene's buttons and the
	/// panels' own controls, with a second station of the player's and a fleet event in the
	/// stand-in's world.
	/// </summary>
	[Collection("Engine")]
	public class PanelRequestTests : IDisposable
	{
		private static readonly HexIndex Raiders = new HexIndex(2, 2);

		private readonly World _world = new World { ServerId = Guid.NewGuid() };
		private readonly ProgramFixture _program;
		private readonly int _farReachId;

		public PanelRequestTests()
		{
			_farReachId = _world.AddStation(new HexIndex(3, 0), "Far Reach", DynamicResource.None);
			_world.AddFleetEvent(Raiders, "Raiders", 1);
			_program = new ProgramFixture(_world);
			Play(new User(User.SignUpSignInAndJoin("orion@example.com", "hunter-22", "Orion")));
		}

		public void Dispose()
		{
			_program.Dispose();
		}

		private static UI_ButtonHelper Buttons
		{
			get { return UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>(); }
		}

		/// <summary>
		/// The fleet list's row for the first fleet sends four of its ten ships to the capital's
		/// garrison; with the capital selected, the Create Fleet button's dialog makes a fleet of
		/// them (the light assault ships picked, a name typed, the four on the slider), whose
		/// upkeep the capital pays with the first's; its row in the list disbands it once the
		/// player says yes.
		/// </summary>
		[Fact]
		public void ShipsSplitOffAFleetMakeANewOneThatIsDisbandedFromItsRow()
		{
			var capital = StationHandler.Instance.GetStation(World.StationId);
			Buttons.ToggleFleetManagementPanel();
			var list = Shown<FleetManagementPanel>();
			Frames(() => list.ListView.Items.Any(row => row.Fleet.Id == World.FleetId));
			var first = list.ListView.Items.Single(row => row.Fleet.Id == World.FleetId);
			first.ExtraContentToggle(true);
			first.UnitCountSlider.value = 6;
			first.SetTransferTargetCount(6);
			first.RequestUnitTransfer();
			Frames(() => capital.Garrison.GetUnit(UnitType.LightAssault).Count == 4);
			Buttons.ToggleFleetManagementPanel();

			Prosper.UI.CellSelector.SelectCell(Cell.At(capital.Position));
			Buttons.ToggleFleetCreationDialog();
			var dialog = Shown<CreateFleetDialog>();
			var type = dialog.TypeDropDown.options.FindIndex(option => option.text.StartsWith(Prosper.Localization.Localize.ShipClass(UnitType.LightAssault).ClassName + " ("));
			dialog.TypeDropDown.value = type;
			dialog.TypeSelectionChanged(type);
			dialog.FleetNameField.text = "Second Fleet";
			dialog.UnitCountSlider.value = 4;
			dialog.SetTargetCount(4f);
			dialog.Create();
			Func<Fleet> created = () => FleetHandler.Instance.GetAll().SingleOrDefault(fleet => fleet.Name == "Second Fleet");
			Frames(() => created() != null);
			var made = created();
			var upkeep = new[] { capital.Upkeep, FleetHandler.Instance.WithId(World.FleetId).Upkeep + made.Upkeep };
			Buttons.ToggleFleetManagementPanel();
			list = Shown<FleetManagementPanel>();
			Frames(() => list.ListView.Items.Any(row => row.Fleet == made));
			list.ListView.Items.Single(row => row.Fleet == made).Disband();
			Shown<GenericDialog>().Confirm();
			Frames(() => FleetHandler.Instance.WithId(made.Id) == null);

			Assert.Equal(new[] { 6, 4 }, new[] { FleetHandler.Instance.WithId(World.FleetId).Count, made.Count });
			Assert.Equal(0, capital.Garrison.GetUnit(UnitType.LightAssault).Count);
			// The capital pays its two fleets' upkeep, with the penalty of fleets docked on it.
			Assert.Equal(upkeep[1], upkeep[0], 6);
			Assert.Equal(4 * UnitRules.GetDefinition(UnitType.LightAssault)[Attrib.COST_UPKEEP], made.UpkeepWithoutPenalty);
			Assert.DoesNotContain(list.ListView.Items, row => row.Fleet == made);
		}

		/// <summary>
		/// The capital's first fleet picked in its cell's fleet list, the Deploy operation (found
		/// by hovering the operations) toggled and Far Reach clicked on the board: the movement
		/// list's row for the deployment calls it back with its Cancel button.
		/// </summary>
		[Fact]
		public void ADeploymentSentFromTheBoardIsCalledBackFromTheMovementList()
		{
			// The server's clock slowed, so the fleet is still under way when the list is read.
			_world.ClockRate = 1;
			var farReach = StationHandler.Instance.GetStation(_farReachId);
			// The camera glides to the capital; the wheel turned back until Far Reach is on screen.
			UnityEngine.Input.SetAxis("Mouse ScrollWheel", -1);
			Frames(10);
			UnityEngine.Input.SetAxis("Mouse ScrollWheel", 0);
			Frames(100);
			ClickHex(StationHandler.Instance.GetStation(World.StationId).Position);
			Func<FleetItem> row = () => UnityEngine.Object.FindObjectsOfType<FleetItem>().SingleOrDefault(item => item.gameObject.activeInHierarchy);
			Frames(() => row() != null);
			row().Toggle.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
			row().OnToggle(row().Toggle.isOn);
			Frames(3);
			var deploy = FleetOperationItem.GetOpTypeDesription(MovementType.Deployment);
			var operation = UnityEngine.Object.FindObjectsOfType<FleetOperationItem>().Where(item => item.gameObject.activeInHierarchy).First(item =>
			{
				item.OnPointerEnter(null);
				Frames(30);
				return item.Panel.InfoLabel.text.Contains(deploy);
			});
			operation.Toggle.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
			operation.OnClicked();
			ClickHex(farReach.Position);
			Func<MovementEvent> deployment = () => MovementEventHandler.Instance.GetMovementEventsTo(farReach.Position).SingleOrDefault(movement => movement.Type == MovementType.Deployment);
			Frames(() => deployment() != null);
			var sent = deployment();
			Buttons.ToggleMovementListPanel();
			var list = Shown<MovementListWindow>();
			Func<MovementListItem> listed = () => list.MovementContainer.GetComponentsInChildren<MovementListItem>().SingleOrDefault(item => item.ID == sent.Id);
			Frames(() => listed() != null);
			var offered = listed().CancelButton.gameObject.activeSelf;
			listed().CancelMovement();
			Frames(() => listed() == null);

			Assert.True(offered);
			Assert.Null(deployment());
			Assert.Equal(new[] { World.FleetId }, MovementEventHandler.Instance.GetAllMovements().Where(movement => movement.Type == MovementType.Return).Select(movement => ((AFormationMover)movement.Mover).Formation.Single().Id));
		}

		/// <summary>
		/// Far Reach selected, its settings' Set Capital button and the warning confirmed: it is
		/// the capital, and the old capital's settings no longer offer the move back.
		/// </summary>
		[Fact]
		public void TheCapitalMovesOnlyOnce()
		{
			var farReach = StationHandler.Instance.GetStation(_farReachId);
			var capital = StationHandler.Instance.GetStation(World.StationId);
			Prosper.UI.CellSelector.SelectCell(Cell.At(farReach.Position));
			Buttons.ToggleStationSettingsPanel();
			Shown<StationSettingsPanel>().OnSetCapitalPressed();
			Shown<GenericDialog>().Confirm();
			Frames(() => farReach.IsCapital);
			Buttons.ToggleStationSettingsPanel();
			Prosper.UI.CellSelector.SelectCell(Cell.At(capital.Position));
			Buttons.ToggleStationSettingsPanel();
			var settings = Shown<StationSettingsPanel>();

			Assert.False(capital.IsCapital);
			Assert.True(EmpireManager.Me.HasRelocatedCapital);
			Assert.False(settings.SetCapitalContainer.activeSelf);
		}

		/// <summary>
		/// The fleet event's panel, its Ignore button and the warning answered yes: the event
		/// leaves the client.
		/// </summary>
		[Fact]
		public void AnIgnoredFleetEventLeavesTheMap()
		{
			Frames(() => GameEventHandler.Instance.GetAllGameEvents().Any());
			Buttons.ToggleGameEventPanel(Cell.At(Raiders));
			Shown<GameEventPanel>().GetComponent<GameEventPanelPresenter>().IgnoreFleetEvent();
			Shown<GenericDialog>().Confirm();
			Frames(() => !GameEventHandler.Instance.GetAllGameEvents().Any());

			Assert.False(UnityEngine.Object.FindObjectsOfType<GameEventPanel>().Any(panel => panel.ToggledOn));
		}
	}
}
