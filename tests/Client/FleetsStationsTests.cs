using System;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.UI.Movements;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.BuildStructure;
using Assets.UI_Resources.UI_Scripts.Panels.FleetManagement;
using Example;
using GameServerStandIn;
using Prosper;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.Client.UI_Resources.UI_Scripts.Panels.ShipyardPanel;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Events;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The fleet and station panels from the start program's scenes: the user signs up, joins
	/// and plays, then clicks the game scene's buttons and the panels' own controls, with a
	/// second station of the player's in the stand-in's world.
	/// </summary>
	[Collection("Engine")]
	public class FleetsStationsTests : IDisposable
	{
		private readonly World _world = new World { ServerId = Guid.NewGuid() };
		private readonly ProgramFixture _program;
		private readonly int _farReachId;

		private static readonly HexIndex StarMission = new HexIndex(2, 2);
		private static readonly HexIndex RigelPrime = new HexIndex(-3, 0);

		public FleetsStationsTests()
		{
			_farReachId = _world.AddStation(new HexIndex(3, 0), "Far Reach", new DynamicResource(500, 500, 500, 500));
			_world.AddStarMission(StarMission, 1);
			// Another commander's fleet visits the capital.
			var rigel = _world.AddCommander("Rigel");
			_world.AddStationOf(rigel.Id, RigelPrime, "Rigel Prime");
			_world.DockFleetOf(rigel.Id, World.StationId, UnitType.LightAssault, 3, "Rigel's Guard");
			_program = new ProgramFixture(_world);
			var user = new User(User.SignUpSignInAndJoin("orion@example.com", "hunter-22", "Orion"));
			ProgramFixture.Play(user, () => user.Done);
		}

		public void Dispose()
		{
			_program.Dispose();
		}

		private static UI_ButtonHelper Buttons
		{
			get { return UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>(); }
		}

		private static Station Capital
		{
			get { return StationHandler.Instance.GetStation(World.StationId); }
		}

		/// <summary>
		/// The capital clicked on the map, then the Construction button: the planner's Refinery
		/// node, found again on each call, once the planner shows it.
		/// </summary>
		private static Func<PlannerBuildingNode> RefineryNode()
		{
			Prosper.UI.CellSelector.SelectCell(Prosper.Board.Cell.At(Capital.Position));
			Buttons.ToggleConstructionPanel();
			Func<PlannerBuildingNode> node = () => UnityEngine.Object.FindObjectsOfType<PlannerBuildingNode>().FirstOrDefault(n => n.gameObject.activeInHierarchy && n.Handler != null && n.Type.Id == 1);
			ProgramFixture.Frames(() => node() != null);
			return node;
		}

		private static StationPlanner Planner
		{
			get { return UnityEngine.Object.FindObjectsOfType<StationPlanner>().Single(p => p.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// The construction panel's planner: a building's node, its popup's Upgrade, and Rush on
		/// the queued item.
		/// </summary>
		[Fact]
		public void APlannedUpgradeIsQueuedAndRushed()
		{
			var node = RefineryNode();
			node().OnClicked();
			Planner.Layout.DetailPopup.Upgrade();
			ProgramFixture.Frames(() => UnityEngine.Object.FindObjectsOfType<BuildingQueueItem>().Any(item => item.gameObject.activeInHierarchy));
			UnityEngine.Object.FindObjectsOfType<BuildingQueueItem>().First(item => item.gameObject.activeInHierarchy).Rush();
			ProgramFixture.Frames(() => !Capital.BuildingHandler.ConstructionQueue.Any());

			Assert.Equal(1, Capital.BuildingHandler.GetLevel(1));
			Assert.Equal(1, _world.BuildingLevels[1]);
		}

		/// <summary>
		/// Two levels of a building not yet built, queued in the planner, reserve its
		/// administration slots once.
		/// </summary>
		[Fact]
		public void TwoQueuedLevelsOfANewBuildingReserveItsSlotsOnce()
		{
			var node = RefineryNode();
			var reserved = Capital.BuildingHandler.GetReservedSlotTotal();
			for (var queued = 1; queued <= 2; queued++)
			{
				node().OnClicked();
				Planner.Layout.DetailPopup.Upgrade();
				ProgramFixture.Frames(() => Capital.BuildingHandler.ConstructionQueue.Count() == queued);
			}

			Assert.Equal(reserved + node().Type.SlotReservation, Capital.BuildingHandler.GetReservedSlotTotal());
		}

		/// <summary>
		/// An industrial fleet: the ships produced at the shipyard (the clock delivers them to the
		/// capital's garrison), then made a fleet in the create dialog: the type picked in its list,
		/// the name typed, the count slider moved, Create clicked.
		/// </summary>
		private static Fleet IndustrialFleet(string name, int count)
		{
			const UnitType type = UnitType.Industrial;
			Buttons.ToggleShipyardPanel();
			var shipyard = ProgramFixture.Shown<ShipyardPanel>();
			shipyard.ProducableUnitContainer.GetComponentsInChildren<ProducableUnitModule>().Single(module => module.Data == type).Select();
			shipyard.ProducableUnitDetailModule.UnitCount.text = count.ToString();
			shipyard.ProducableUnitDetailModule.CountInputChanged();
			shipyard.ProducableUnitDetailModule.ProduceUnit();
			ProgramFixture.Frames(() => Capital.Garrison.GetUnit(type).Count == count);
			Buttons.ToggleFleetCreationDialog();
			var dialog = ProgramFixture.Shown<CreateFleetDialog>();
			var typeIndex = dialog.TypeDropDown.options.FindIndex(option => option.text.StartsWith(Prosper.Localization.Localize.ShipClass(type).ClassName + " ("));
			dialog.TypeDropDown.value = typeIndex;
			dialog.TypeSelectionChanged(typeIndex);
			dialog.FleetNameField.text = name;
			dialog.UnitCountSlider.value = count;
			dialog.SetTargetCount((float)count);
			Assert.True(dialog.ConfirmButton.interactable);
			dialog.Create();
			ProgramFixture.Frames(() => FleetHandler.Instance.GetAll().Any(fleet => fleet.Name == name));
			return FleetHandler.Instance.GetAll().Single(fleet => fleet.Name == name);
		}

		/// <summary>
		/// An upgrade queued in the planner and under way when the server drops the client is
		/// still under way once the disconnection dialog's reconnect has joined again.
		/// </summary>
		[Fact]
		public void AConstructionUnderWayIsStillUnderWayAfterAReconnect()
		{
			_world.ClockRate = 1;
			var node = RefineryNode();
			node().OnClicked();
			Planner.Layout.DetailPopup.Upgrade();
			ProgramFixture.Frames(() => Capital.BuildingHandler.Event != null);

			_program.GameServer.DropAll();
			var reconnect = new User(User.Reconnect());
			ProgramFixture.Play(reconnect, () => GameStateManager.Instance.GameState == GameState.Disconnected);
			ProgramFixture.Play(reconnect);

			Assert.Equal(1, Capital.BuildingHandler.Event.BuildingTypeId);
			Assert.Equal(1, Capital.BuildingHandler.CurrentConstruction.BuildingTypeId);
		}

		/// <summary>
		/// Two industrial ships picked (as their row's toggle picks them) and sent from the star
		/// mission's event panel once its Send is offered, until the client knows the movement.
		/// </summary>
		private static void SendHarvestersToTheStarMission()
		{
			UnitSelectionHandler.Select(IndustrialFleet("Harvesters", 2));
			Buttons.ToggleGameEventPanel(Prosper.Board.Cell.At(StarMission));
			var panel = ProgramFixture.Shown<Assets.UI_Resources.UI_Scripts.Panels.GameEvent_Window.GameEventPanel>();
			ProgramFixture.Frames(() => panel.SendButton.interactable);
			panel.GetComponent<Assets.UI_Resources.UI_Scripts.Panels.GameEvent_Window.GameEventPanelPresenter>().SendFleets();
			ProgramFixture.Frames(() => MovementEventHandler.Instance.GetAllMovements().Any());
		}

		/// <summary>
		/// An industrial fleet picked (as its row's toggle picks it) and sent from the star
		/// mission's event panel, whose Send it meets the requirements for: the movement list names
		/// the ships under way, the clock brings them there and the reward popup tells what they
		/// harvested.
		/// </summary>
		[Fact]
		public void FleetsSentToAStarMissionBringItsRewardPopup()
		{
			SendHarvestersToTheStarMission();
			Buttons.ToggleMovementListPanel();
			var list = ProgramFixture.Shown<MovementListWindow>();
			ProgramFixture.Frames(() => list.MovementContainer.GetComponentInChildren<MovementListItem>() != null);
			var listed = list.MovementContainer.GetComponentInChildren<MovementListItem>().FleetInfoText.text;
			var reward = ProgramFixture.Shown<StarMissionRewardPanel>();

			Assert.Contains("2 Industrial", listed);
			Assert.Contains("+", reward.ResourcesLabel.text);
		}

		/// <summary>
		/// The movement list open on its Military filter while fleets leave for the star mission:
		/// their exploration movement is not added to it.
		/// </summary>
		[Fact]
		public void AMovementTheFilterLeavesOutIsNotAddedWhenItStarts()
		{
			Buttons.ToggleMovementListPanel();
			var list = ProgramFixture.Shown<MovementListWindow>();
			list.Filter(1);
			SendHarvestersToTheStarMission();
			ProgramFixture.Frames(3);

			Assert.True(list.isActiveAndEnabled);
			Assert.Null(list.MovementContainer.GetComponentInChildren<MovementListItem>());
		}

		/// <summary>
		/// The selected capital's summary on its cell panel: its name's edit button (a name too
		/// short is refused) and its upgrade button, while the capital's store pays the recipe
		/// of the next level and no further.
		/// </summary>
		[Fact]
		public void TheStationSummaryRenamesAndUpgradesTheCapitalWhileItsStorePays()
		{
			Prosper.UI.CellSelector.SelectCell(Prosper.Board.Cell.At(Capital.Position));
			Func<ActiveStationPanelPresenter> summary = () => UnityEngine.Object.FindObjectsOfType<ActiveStationPanelPresenter>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
			ProgramFixture.Frames(() => summary() != null);
			var names = new System.Collections.Generic.List<string>();
			foreach (var name in new[] { "X", "Orion Prime " })
			{
				summary().EditStationName();
				var dialog = ProgramFixture.Shown<GenericInputFieldDialog>();
				dialog.InputField.text = name;
				dialog.Confirm();
				var frames = 0;
				ProgramFixture.Frames(() => ++frames > 10);
				names.Add(Capital.Name);
			}
			var levels = new int[2];
			for (var i = 0; i < levels.Length; i++)
			{
				summary().OnUpgradeClicked();
				ProgramFixture.Frames(() => Capital.Level > i + 1 || i == 1);
				levels[i] = Capital.Level;
			}
			var settle = 0;
			ProgramFixture.Frames(() => ++settle > 10);

			Assert.Equal(new[] { "Orion's Capital", "Orion Prime" }, names);
			Assert.Equal("Orion Prime", _world.StationName);
			// 5000 metal pays level 2's 2000, not then level 3's 4000.
			Assert.Equal(new[] { 2, 2 }, levels);
			Assert.Equal(3000, Math.Floor(Capital.CurrentResources.Metals));
		}

		/// <summary>
		/// An industrial fleet carrying a station's materials picked, Build > Station on the
		/// nearest free planet (as the cell menu's entry opens the build panel), and Construct: when
		/// the fleet lands, a station of the player's stands on the planet, and the fleet returns.
		/// </summary>
		[Fact]
		public void AnIndustrialFleetBuildsAStationOnAPlanet()
		{
			var builders = IndustrialFleet("Builders", 14);
			UnitSelectionHandler.Select(builders);
			var planet = Enumerable.Range(-4, 9).SelectMany(q => Enumerable.Range(-4, 9).Select(r => Prosper.Board.Cell.At(new HexIndex(q, r))))
				.Where(cell => XStructureType.CanBePlacedOn(StructureType.Station, cell) && !cell.HasStructure && !cell.HasGameEvent)
				.OrderBy(cell => cell.Position.DistanceTo(Capital.Position)).First();
			UnitSelectionHandler.Construct(planet, StructureType.Station);
			var panel = ProgramFixture.Shown<BuildStructurePanel>();
			Assert.True(panel.BuildStationStaysButton.interactable);
			panel.GetComponent<BuildStructurePanelPresenter>().OperateButtonStationClicked(false);
			ProgramFixture.Frames(() => planet.HasStation);
			ProgramFixture.Frames(() => !builders.IsMoving && builders.Position == Capital.Position);

			Assert.Equal(Player.Me, planet.Station.Owner);
			Assert.Equal(3, _world.StationIds.Count());
		}

		/// <summary>
		/// The capital's Visitors tab lists another commander's fleet docked there; a right click
		/// on its row and Yes send it home.
		/// </summary>
		[Fact]
		public void AVisitorAtTheCapitalIsSentHome()
		{
			Prosper.UI.CellSelector.SelectCell(Prosper.Board.Cell.At(Capital.Position));
			Buttons.ShowVisitorSubPanel();
			Func<FleetItem> visitor = () => UnityEngine.Object.FindObjectsOfType<FleetItem>().FirstOrDefault(item => item.gameObject.activeInHierarchy && item.VisitorContainer.activeSelf);
			ProgramFixture.Frames(() => visitor() != null);
			Assert.Contains("Rigel's Guard", visitor().Text.text);
			visitor().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Right });
			ProgramFixture.Shown<GenericDialog>().Confirm();
			Func<Fleet> guard = () => FleetHandler.Instance.GetAll().Single(fleet => fleet.Name == "Rigel's Guard");
			ProgramFixture.Frames(() => guard().Position == RigelPrime);

			Assert.False(guard().IsMoving);
		}

		[Fact]
		public void TheStationListHasARowPerStationOfThePlayers()
		{
			Buttons.ToggleStationManagementPanel();
			var panel = ProgramFixture.Shown<StationManagementPanel>();

			Assert.Equal(new[] { Capital.Name, "Far Reach" }, panel.ListView.Items.Select(row => row.Station.Name).OrderBy(name => name != Capital.Name));
			Assert.EndsWith("2", panel.TotalStations.text);
		}

		/// <summary>
		/// The shipyard lists the producible ships and shows the model of the one picked; Produce
		/// queues the count typed, and the stand-in's clock delivers them to the garrison.
		/// </summary>
		[Fact]
		public void TheShipyardsProduceButtonQueuesShipsTheClockDelivers()
		{
			Buttons.ToggleShipyardPanel();
			var panel = ProgramFixture.Shown<ShipyardPanel>();
			var scout = panel.ProducableUnitContainer.GetComponentsInChildren<ProducableUnitModule>().Single(module => module.Data == UnitType.Scout);
			scout.Select();
			var models = ViewShipScene.Instance;
			var shown = new[] { models.LightAssault, models.LightDefense, models.HeavyAssault, models.HeavyDefense, models.Dreadnought, models.Carrier, models.Bomber, models.Industrial, models.Scout }.Where(model => model.activeSelf).ToArray();
			var detail = panel.ProducableUnitDetailModule;
			detail.UnitCount.text = "4";
			detail.CountInputChanged();
			detail.ProduceUnit();
			ProgramFixture.Frames(() => Capital.Garrison.ProductionQueue.Any());
			ProgramFixture.Frames(() => !Capital.Garrison.ProductionQueue.Any());

			Assert.Equal(new[] { models.Scout }, shown);
			Assert.Equal("<size=-4>Seeker</size>\nScout", scout.TypeName.text);
			Assert.Equal(4, Capital.Garrison.GetUnit(UnitType.Scout).Count);
			Assert.Equal(4, _world.DockedAt(World.StationId, UnitType.Scout));
		}

		/// <summary>
		/// The freight panel's transfer tab sends metal to Far Reach, where the clock lands it;
		/// its exchange tab sells metal for gas at the station's trading ratio.
		/// </summary>
		[Fact]
		public void FreightLandsAtTheOtherStationAndAnExchangeGoesAtTheTradingRatio()
		{
			Buttons.ToggleFreightManagementPanel();
			var panel = ProgramFixture.Shown<FreightManagementPanel>();
			var presenter = panel.GetComponent<FreightManagementPanelPresenter>();
			panel.DropdownTo.value = panel.DropdownTo.options.FindIndex(option => option.text == "Far Reach");
			presenter.InputTransferDestination(panel.DropdownTo.value);
			panel.MetalInput.text = "200";
			panel.MetalSlider.value = 200;
			presenter.InputTransferAmounts();
			presenter.InputTransferRequest();
			ProgramFixture.Frames(() => MovementEventHandler.Instance.GetAllMovements().Any(movement => movement.Type == MovementType.Freight));
			ProgramFixture.Frames(() => !MovementEventHandler.Instance.GetAllMovements().Any());
			panel.SubpanelToggles[1].isOn = true;
			presenter.ToggleSubpanel(1);
			panel.SellDropdown.value = (int)ResourceType.Metal;
			presenter.InputExchangeSellType();
			panel.BuyDropdown.value = (int)ResourceType.Gas;
			presenter.InputExchangeBuyType();
			panel.AmountSlider.value = 300;
			presenter.InputExchangeAmount();
			presenter.InputExchangeRequest();
			ProgramFixture.Frames(() => Capital.CurrentResources.Metals < 4600);

			Assert.Equal(700, Math.Floor(StationHandler.Instance.GetStation(_farReachId).CurrentResources.Metals));
			Assert.Equal(new[] { 4500d, 5100d }, new[] { Math.Floor(Capital.CurrentResources.Metals), Math.Floor(Capital.CurrentResources.Gases) });
		}
	}
}
