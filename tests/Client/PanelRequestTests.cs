using System;
using System.Linq;
using Assets.Code.ClientModel.Handlers;
using GameServerStandIn;
using Prosper;
using Prosper.ClientModel;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.Handlers;
using Starborne.Client.ContextHandling;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Entities;
using Starborne.Commons.Events;
using Starborne.Commons.Networking;
using Starborne.GameRules.Structures;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The requests of the fleet, station, shipyard, freight and notification panels and of the
	/// trade and covert operative menus, sent as the panels and menus send them, answered by the game-server stand-in and heard by the client's handlers
	/// (joined through ClientServices as the game does), frames run by the engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class PanelRequestTests : IDisposable
	{
		private readonly GameServerFixture _game = new GameServerFixture("Rigel");

		private readonly World _world;

		public PanelRequestTests()
		{
			_world = _game.World;
		}

		public void Dispose()
		{
			_game.Dispose();
		}

		private void Frames(int count = 3)
		{
			_game.Frames(count);
		}

		/// <summary>
		/// With the capital selected, the hex right-clicked and the entry chosen from the menu the
		/// handler builds.
		/// </summary>
		private void ChooseFromMenu<THandler>(HexIndex target, string entry) where THandler : UnityEngine.Component
		{
			var root = new UnityEngine.GameObject("Context");
			var handler = root.AddComponent<THandler>();
			try
			{
				Prosper.UI.CellSelector.SelectCell(Prosper.Board.Cell.At(Capital.Position));
				var context = new ContextObject();
				ContextManager.UpdateContext(Prosper.Board.Cell.At(target), context);
				context.OnItemSelect(entry);
				Frames();
			}
			finally
			{
				ContextManager.UnregisterHandler<Prosper.Board.Cell>((IContextHandler<Prosper.Board.Cell>)handler);
				Prosper.UI.CellSelector.DeselectCell();
				UnityEngine.Object.DestroyImmediate(root);
			}
		}

		private Station Capital
		{
			get { return StationHandler.Instance.GetStation(World.StationId); }
		}

		/// <summary>
		/// A fleet of light assault ships created at the capital from its garrison, as
		/// CreateFleetDialog sends it.
		/// </summary>
		private Fleet CreateFleet(int count)
		{
			_world.Garrison[UnitType.LightAssault] = count;
			NetworkRelay.SendOperation(OperationCode.CreateFleet,
				new ParameterPair(ParameterCode.StationId, World.StationId),
				new ParameterPair(ParameterCode.UnitType, (byte)UnitType.LightAssault),
				new ParameterPair(ParameterCode.FleetName, "Created Fleet"),
				new ParameterPair(ParameterCode.UnitCount, count));
			Frames();
			return FleetHandler.Instance.GetAll().Single(fleet => fleet.Name == "Created Fleet");
		}

		/// <summary>
		/// Gives the player a second station, known to the client.
		/// </summary>
		private Station AddStation(HexIndex position)
		{
			var id = _world.AddStation(position, "Far Reach", DynamicResource.None);
			StationHandler.Instance.AddStations(_world.NewStation(id));
			return StationHandler.Instance.GetStation(id);
		}

		/// <summary>
		/// Gives the commander Rigel a station on a hex, known to the client.
		/// </summary>
		private Station AddRigelStation(HexIndex position)
		{
			var id = _world.AddStationOf(_world.Commanders.Single().Id, position, "Rigel Prime");
			StationHandler.Instance.AddStations(_world.NewStation(id));
			return StationHandler.Instance.GetStation(id);
		}

		[Fact]
		public void ATraderSentToAnotherCommandersTradePostSetsUpTheLinkBetweenThem()
		{
			var rigel = AddRigelStation(new HexIndex(4, 0));
			var ours = _world.NewTradePost(_world.AddTradePost(World.StationId, new HexIndex(1, 0)));
			var theirs = _world.NewTradePost(_world.AddTradePost(rigel.Id, new HexIndex(4, 1)));
			OutpostHandler.Instance.AddRange(new Outpost[] { ours, theirs });
			// The posts' claims, as the load adds the claims it is sent: a trade needs posts on
			// hexes of different owners.
			Prosper.Client.Handlers.ClaimHandler.Instance.AddClaims(new[] { new Prosper.Commons.Entities.ClaimProvider(ours), new Prosper.Commons.Entities.ClaimProvider(theirs) });
			// The other commander's trade post right-clicked and the menu's Trade entry chosen.
			ChooseFromMenu<TradeContextHandler>(theirs.Position, "Trade");

			var link = TradeHandler.Instance.GetLinks(ours).Single();
			Assert.True(link.Contains(theirs));
			Assert.Equal(MovementType.Trade, MovementEventHandler.Instance.GetMovementEventsTo(theirs.Position).Single().Type);
		}

		[Fact]
		public void ASpySentSpendsAnOperativeDepositedAndIsUnderWayToTheStation()
		{
			var rigel = AddRigelStation(new HexIndex(4, 0));
			// As AdminPanel.ModifyCovertOps sends it, then Rigel's station right-clicked and the
			// menu's Spy entry chosen.
			NetworkRelay.SendOperation(OperationCode.CovertOpDeposit, new ParameterPair(ParameterCode.CovertOpAdjustment, 2));
			Frames();
			ChooseFromMenu<OperativeContextHandler>(rigel.Position, "Covert Operatives/Spy");

			Assert.Equal(MovementType.Sabotage, MovementEventHandler.Instance.GetMovementEventsTo(rigel.Position).Single().Type);
			Assert.Equal(1d, Math.Floor(EmpireHandler.Instance.Get(World.EmpireId).OperativeGenerator.Points));
		}

		[Fact]
		public void ADeploymentSentIsListedUntilItIsCancelled()
		{
			var target = new HexIndex(2, 1);
			var fleet = CreateFleet(10);

			// As UnitSelectionHandler.SendMoveRequest sends it: a formation crosses as its fleets'
			// ids, read back as the fleets known by those ids.
			NetworkRelay.SendOperation(OperationCode.RequestDeployment,
				new ParameterPair(ParameterCode.Position, target),
				new ParameterPair(ParameterCode.Fleets, new Formation(fleet)));
			Frames();
			var movement = MovementEventHandler.Instance.GetMovementEventsTo(target).Single();
			MovementEventHandler.Instance.CancelMovement(movement);
			Frames();

			// The deployment is called back: its fleet returns, as the mover's Cancel says.
			Assert.Equal(MovementType.Deployment, movement.Type);
			Assert.Equal(new[] { MovementType.Return }, MovementEventHandler.Instance.GetAllMovements().Select(m => m.Type));
			Assert.Equal(new[] { MovementType.Return }, _world.Movements.Select(m => m.Type));
		}

		[Fact]
		public void AFleetCreatedAtTheStationCanBeDisbanded()
		{
			_world.Garrison[UnitType.LightAssault] = 5;
			// As CreateFleetDialog sends it.
			NetworkRelay.SendOperation(OperationCode.CreateFleet,
				new ParameterPair(ParameterCode.StationId, World.StationId),
				new ParameterPair(ParameterCode.UnitType, (byte)UnitType.LightAssault),
				new ParameterPair(ParameterCode.FleetName, "Second Fleet"),
				new ParameterPair(ParameterCode.UnitCount, 5));
			Frames();
			var created = FleetHandler.Instance.GetAll().Single(fleet => fleet.Name == "Second Fleet");
			// As FleetListViewItem sends it.
			NetworkRelay.SendOperation(OperationCode.DisbandFleet, new ParameterPair(ParameterCode.Target, created.Id));
			Frames();

			Assert.Equal(5, created.Count);
			Assert.Null(FleetHandler.Instance.WithId(created.Id));
			Assert.DoesNotContain(created.Id, _world.FleetIds);
		}

		[Fact]
		public void ShipsMoveBetweenAFleetAndTheGarrisonUpToWhatIsDocked()
		{
			var fleet = CreateFleet(10);

			// As FleetListViewItem.RequestUnitTransfer sends it: four ships back to the garrison.
			NetworkRelay.SendOperation(OperationCode.UnitTransfer,
				new ParameterPair(ParameterCode.Target, fleet.Id),
				new ParameterPair(ParameterCode.CountDelta, -4));
			Frames();
			// As FleetItem.SetUnitTransfer sends it: more ships than are docked.
			NetworkRelay.SendOperation(OperationCode.SetFleetCount,
				new ParameterPair(ParameterCode.FleetID, fleet.Id),
				new ParameterPair(ParameterCode.Count, 5));
			Frames();

			Assert.Equal(6, fleet.Count);
			Assert.Equal(4, Capital.Garrison.GetUnit(UnitType.LightAssault).Count);
		}

		[Fact]
		public void AFleetHandedToAnotherStationIsSentHomeToIt()
		{
			var farReach = AddStation(new HexIndex(3, 0));
			var fleet = CreateFleet(10);

			// As FleetListViewItem.RequestSetSupplier sends it.
			NetworkRelay.SendOperation(OperationCode.TransferFleet,
				new ParameterPair(ParameterCode.TargetStation, farReach.Id),
				new ParameterPair(ParameterCode.Formation, new Formation(fleet)));
			Frames();
			// As FleetItem.SendHome sends it.
			NetworkRelay.SendOperation(OperationCode.SendFleetHome, new ParameterPair(ParameterCode.FleetID, fleet.Id));
			Frames();

			Assert.Equal(farReach.Id, fleet.StationId);
			Assert.Equal(MovementType.Return, MovementEventHandler.Instance.GetMovementEventsTo(farReach.Position).Single().Type);
		}

		[Fact]
		public void TheCapitalMovesOnlyOnce()
		{
			var farReach = AddStation(new HexIndex(3, 0));

			// As StationSettingsPanel.ChangeCapital sends it, then back again.
			StationHandler.ChangeCapital(farReach);
			Frames();
			StationHandler.ChangeCapital(Capital);
			Frames();

			Assert.True(farReach.IsCapital);
			Assert.True(EmpireHandler.Instance.Get(World.EmpireId).HasRelocatedCapital);
		}

		[Fact]
		public void AnIgnoredFleetEventLeavesTheMap()
		{
			var id = _world.AddFleetEvent(new HexIndex(2, 2), "Raiders", 1);
			GameEventHandler.Instance.Add(_world.NewGameEvent(id));

			// As GameEventPanelPresenter.IgnoreFleetEvent sends it.
			NetworkRelay.SendOperation(OperationCode.GameEventSetToInvalid, new ParameterPair(ParameterCode.Id, id));
			Frames();

			Assert.Empty(GameEventHandler.Instance.GetAllGameEvents());
			Assert.Empty(_world.GameEventIds);
		}

		[Fact]
		public void ResourcesAreExchangedAtTheRatioAndATraderCardHeldTradesOneToOneUpToItsFreeAmount()
		{
			// The shipped trader card, free for 500.
			const int traderCard = 103;
			// As FreightManagementPanelPresenter.InputExchangeRequest sends it.
			Action<double, int> exchange = (amount, cardId) => NetworkRelay.SendOperation(OperationCode.ExchangeResources,
				new ParameterPair(ParameterCode.StationID, World.StationId),
				new ParameterPair(ParameterCode.SellResources, ResourceType.Metal),
				new ParameterPair(ParameterCode.GetResources, ResourceType.Gas),
				new ParameterPair(ParameterCode.TradeAmount, amount),
				new ParameterPair(ParameterCode.CardId, cardId));

			exchange(300, -1);
			Frames();
			var afterRatio = Capital.ResourceHandler.ResourcesLastUpdated;
			exchange(100, traderCard);
			Frames();
			_world.Cards.AddCard(traderCard);
			exchange(600, traderCard);
			exchange(100, traderCard);
			exchange(100, traderCard);
			exchange(9000, -1);
			Frames();

			Assert.Equal(new[] { 4700d, 5100d }, new[] { afterRatio[ResourceType.Metal], afterRatio[ResourceType.Gas] });
			Assert.Equal(new[] { 4600d, 5200d }, new[] { Capital.ResourceHandler.ResourcesLastUpdated[ResourceType.Metal], Capital.ResourceHandler.ResourcesLastUpdated[ResourceType.Gas] });
		}

		[Fact]
		public void ANotificationReceivedIsGoneOnceMarkedRead()
		{
			var left = _world.AddNotification("Cache", "A card cache arrived.");
			NetworkRelay.SendOperation(OperationCode.GetNotifications);
			Frames();
			var received = NotificationRelay.GetNotifications().Single();
			NotificationRelay.MarkAsRead(received);
			Frames();

			Assert.Equal(left.Id, received.Id);
			Assert.Equal("A card cache arrived.", received.Message);
			Assert.Empty(NotificationRelay.GetNotifications());
			Assert.Empty(_world.Notifications);
		}
	}
}
