// Part of the game-server stand-in: the panels' requests its World answers, for the one player's
// capital station and fleets. The station and fleets are renamed; fleets are sent off
// (deployment, assault, raid, scan, recon, sabotage, building or upgrading an outpost, building a
// station) and their movements listed and cancelled; fleets are
// created and disbanded; buildings are queued and finished at once when rushed (the stand-in runs
// no clock); ships are produced and delivered at once; resources are exchanged at a fixed ratio;
// notifications are left for the player, listed and dismissed. Each answer raises the events the client's handlers
// keep their lists from. Movements and notifications go out as copies; a queued construction goes
// out as the world's own request, whose request time the client matches it by and cannot change.
// The other station, fleet and freight requests are answered in WorldStations.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.ClientObjects.Notifications;
using Prosper.ClientObjects.Requests;
using Starborne.Commons;
using Starborne.Commons.ClientObjects.Requests;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses.Stations;
using Starborne.Shared.Commons.Responses;
using Starborne.Shared.Commons.Responses.Stations;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// How many units of the sold resource buy one of the bought resource, without and with a
		/// trader card.
		/// </summary>
		public const double ExchangeRatio = 3;
		public const double TraderExchangeRatio = 1;

		/// <summary>
		/// How long a movement the stand-in starts takes; it never completes by itself.
		/// </summary>
		public static readonly TimeSpan MovementDuration = TimeSpan.FromMinutes(10);

		private static readonly Dictionary<OperationCode, MovementType> MovementTypeByOperation = new Dictionary<OperationCode, MovementType>
		{
			{ OperationCode.RequestDeployment, MovementType.Deployment },
			{ OperationCode.RequestAssault, MovementType.Assault },
			{ OperationCode.RequestRaid, MovementType.Raid },
			{ OperationCode.Scan, MovementType.Scan },
			{ OperationCode.Recon, MovementType.Recon },
			{ OperationCode.Omega, MovementType.Sabotage },
			{ OperationCode.OutpostUpgrade, MovementType.UpgradeOutpost },
			{ OperationCode.BuildOutpost, MovementType.BuildOutpost },
			{ OperationCode.BuildStation, MovementType.BuildStation },
		};

		private readonly Dictionary<int, MovementEvent> _movements = new Dictionary<int, MovementEvent>();
		private readonly List<int> _createdFleets = new List<int>();
		private readonly List<int> _disbandedFleets = new List<int>();
		private readonly List<ConstructionRequest> _constructionQueue = new List<ConstructionRequest>();
		private readonly List<PersistentNotification> _notifications = new List<PersistentNotification>();
		private int _nextMovementId = 1;
		private int _nextFleetId = FleetId + 1;
		private int _nextNotificationId = 1;

		/// <summary>
		/// The capital's name once the player has renamed it.
		/// </summary>
		public string StationName { get; set; }

		/// <summary>
		/// The capital's store of resources.
		/// </summary>
		public DynamicResource StationResources { get; set; }

		/// <summary>
		/// The capital's building levels by building type id; a type not listed is at level 0.
		/// </summary>
		public readonly Dictionary<int, int> BuildingLevels = new Dictionary<int, int>();

		/// <summary>
		/// The ships docked at the capital by type.
		/// </summary>
		public readonly Dictionary<UnitType, int> Garrison = new Dictionary<UnitType, int>();

		public IEnumerable<MovementEvent> Movements
		{
			get { return _movements.Values; }
		}

		public IEnumerable<ConstructionRequest> ConstructionQueue
		{
			get { return _constructionQueue; }
		}

		public IEnumerable<PersistentNotification> Notifications
		{
			get { return _notifications; }
		}

		/// <summary>
		/// The fleets the player has: the first one unless disbanded, and those created since.
		/// </summary>
		public IEnumerable<int> FleetIds
		{
			get { return new[] { FleetId }.Concat(_createdFleets).Except(_disbandedFleets); }
		}

		/// <summary>
		/// Leaves a notification for the player, which GetNotifications lists until it is read; the
		/// player's clients hear of it.
		/// </summary>
		public PersistentNotification AddNotification(string title, string message)
		{
			return AddNotification(new PersistentNotification { Title = title, Message = message });
		}

		/// <summary>
		/// Leaves the notification of its kind for the player, as AddNotification(title, message).
		/// </summary>
		public T AddNotification<T>(T notification) where T : PersistentNotification
		{
			notification.Id = _nextNotificationId++;
			notification.OwnerId = PlayerId;
			_notifications.Add(notification);
			Push(EventCode.ClientNotification, new Dictionary<ParameterCode, object> { { (ParameterCode)0, NewNotification(notification) } }, PlayerId);
			return notification;
		}

		/// <summary>
		/// The panels' requests; null for an operation the stand-in does not keep.
		/// </summary>
		private IEnumerable<Answer> AnswerPanel(Session session, OperationCode code, Dictionary<byte, object> parameters)
		{
			switch (code)
			{
				case OperationCode.RequestDeployment:
				case OperationCode.RequestAssault:
				case OperationCode.RequestRaid:
				case OperationCode.Scan:
				case OperationCode.Recon:
				case OperationCode.Omega:
				case OperationCode.OutpostUpgrade:
				case OperationCode.BuildOutpost:
				case OperationCode.BuildStation:
					return new[] { StartMovement(code, parameters) };
				case OperationCode.MovementsGetAll:
					return new[] { new Answer(code).With(ParameterCode.MovementsGetAll, _movements.Values.Select(NewMovement).ToArray()) };
				case OperationCode.MovementCancel:
					return new[] { CancelMovement(parameters) };
				case OperationCode.RenameStation:
					return new[] { RenameStation(parameters) };
				case OperationCode.RenameFleet:
					return new[] { RenameFleet(parameters) };
				case OperationCode.CreateFleet:
					return new[] { CreateFleet(parameters) };
				case OperationCode.DisbandFleet:
					return new[] { DisbandFleet(parameters) };
				case OperationCode.RequestConstruction:
				case OperationCode.StartStationConstruction:
					return new[] { RequestConstruction(code, parameters) };
				case OperationCode.RushConstruction:
					return new[] { RushConstruction(parameters) };
				case OperationCode.ProduceUnit:
					return new[] { ProduceUnit(parameters) };
				case OperationCode.ExchangeResources:
					return new[] { ExchangeResources(parameters) };
				case OperationCode.GetNotifications:
					return new[] { new Answer(code).With(ParameterCode.Notification, _notifications.Select(NewNotification).ToArray()) };
				case OperationCode.MarkRead:
					return new[] { MarkRead(code, parameters) };
				case OperationCode.DismissClientNotification:
					// Answers with the notifications left, at the key its handler reads.
					var answer = MarkRead(code, parameters);
					return new[] { answer.ResponseCode == ResponseCode.OK ? answer.With((byte)0, _notifications.Select(NewNotification).AsSequence()) : answer };
				default:
					return AnswerStations(session, code, parameters);
			}
		}

		private static T Get<T>(Dictionary<byte, object> parameters, ParameterCode code)
		{
			object value;
			return parameters.TryGetValue((byte)code, out value) && value is T ? (T)value : default(T);
		}

		private static bool IsNumber(Dictionary<byte, object> parameters, ParameterCode code)
		{
			object value;
			return parameters.TryGetValue((byte)code, out value) && value != null && (value is int || value is byte || value is short || value is long || value.GetType().IsEnum);
		}

		private static int GetNumber(Dictionary<byte, object> parameters, ParameterCode code)
		{
			return IsNumber(parameters, code) ? Convert.ToInt32(parameters[(byte)code]) : -1;
		}

		private Answer StartMovement(OperationCode code, Dictionary<byte, object> parameters)
		{
			var fleets = Get<IEnumerable<Fleet>>(parameters, ParameterCode.Fleets);
			if (fleets == null || !fleets.Any() || !parameters.ContainsKey((byte)ParameterCode.Position))
			{
				return new Answer(code, ResponseCode.Failure, "Send fleets to a position.");
			}
			if (fleets.Any(fleet => !FleetIds.Contains(fleet.Id) || _movements.Values.Any(movement => ((SimpleMover)movement.Mover).Fleets.Any(moving => moving.Id == fleet.Id))))
			{
				return new Answer(code, ResponseCode.Failure, "Only docked fleets of your own can be sent.");
			}

			var mover = new SimpleMover
			{
				OwnerId = PlayerId,
				Position = FleetState(fleets.First().Id).Position,
				Destination = (HexIndex)parameters[(byte)ParameterCode.Position],
				Type = MovementTypeByOperation[code],
				Fleets = fleets.ToList(),
			};
			return new Answer(code).Raise(StartMovement(mover));
		}

		/// <summary>
		/// Keeps a movement of the player's, started now, and gives the event that tells the client.
		/// </summary>
		private MovementsStartedResponse StartMovement(SimpleMover mover)
		{
			var started = new MovementEvent(NewPlayer(), mover)
			{
				Id = _nextMovementId++,
				DateCreated = StarTime.Now,
				TotalDuration = MovementDuration,
			};
			_movements.Add(started.Id, started);
			return new MovementsStartedResponse(NewMovement(started));
		}

		private MovementEvent NewMovement(MovementEvent movement)
		{
			var mover = (SimpleMover)movement.Mover;
			return new MovementEvent(NewPlayer(), new SimpleMover(mover) { Fleets = mover.Fleets.ToList() })
			{
				Id = movement.Id,
				DateCreated = movement.DateCreated,
				TotalDuration = movement.TotalDuration,
			};
		}

		private static PersistentNotification NewNotification(PersistentNotification notification)
		{
			return Fresh(notification);
		}

		private Answer CancelMovement(Dictionary<byte, object> parameters)
		{
			var id = GetNumber(parameters, ParameterCode.Movement);
			if (!_movements.ContainsKey(id))
			{
				return new Answer(OperationCode.MovementCancel, ResponseCode.Failure, "No such movement.");
			}
			_movements.Remove(id);
			return new Answer(OperationCode.MovementCancel).Raise(new MovementsCanceledResponse { MovementIds = new[] { id } });
		}

		private Answer RenameStation(Dictionary<byte, object> parameters)
		{
			var name = Get<string>(parameters, ParameterCode.Name);
			if (GetNumber(parameters, ParameterCode.StationId) != StationId || string.IsNullOrWhiteSpace(name))
			{
				return new Answer(OperationCode.RenameStation, ResponseCode.Failure, "Name a station of yours and its new name.");
			}
			StationName = name;
			return new Answer(OperationCode.RenameStation)
				.Raise(EventCode.StationRenamed, new Dictionary<ParameterCode, object> { { ParameterCode.StationId, StationId }, { ParameterCode.Name, name } });
		}

		/// <summary>
		/// The new name comes back in the response, which the fleet handler renames the fleet
		/// from.
		/// </summary>
		private Answer RenameFleet(Dictionary<byte, object> parameters)
		{
			var id = GetNumber(parameters, ParameterCode.FleetId);
			var name = Get<string>(parameters, ParameterCode.FleetName);
			if (!FleetIds.Contains(id) || string.IsNullOrWhiteSpace(name))
			{
				return new Answer(OperationCode.RenameFleet, ResponseCode.Failure, "Name a fleet of yours and its new name.");
			}
			FleetState(id).Name = name;
			return new Answer(OperationCode.RenameFleet)
				.With(ParameterCode.FleetId, id)
				.With(ParameterCode.FleetName, name);
		}

		private Answer CreateFleet(Dictionary<byte, object> parameters)
		{
			var type = (UnitType)GetNumber(parameters, ParameterCode.UnitType);
			var count = GetNumber(parameters, ParameterCode.UnitCount);
			var name = Get<string>(parameters, ParameterCode.FleetName);
			if (GetNumber(parameters, ParameterCode.StationId) != StationId)
			{
				return new Answer(OperationCode.CreateFleet, ResponseCode.Failure, "No such station of yours.");
			}
			if (!Enum.IsDefined(typeof(UnitType), type) || count <= 0 || string.IsNullOrEmpty(name))
			{
				return new Answer(OperationCode.CreateFleet, ResponseCode.Failure, "A fleet needs a ship type, ships and a name.");
			}

			var id = _nextFleetId++;
			_createdFleets.Add(id);
			_fleetStates.Add(id, new KeptFleet { Name = name, Type = type, Count = count, StationId = StationId, Position = StationPosition });
			return new Answer(OperationCode.CreateFleet)
				.With(ParameterCode.FleetId, id)
				.Raise(EventCode.FleetsAdded, new Dictionary<ParameterCode, object> { { ParameterCode.Fleets, new[] { NewFleet(id, type, count, name) } } });
		}

		private Answer DisbandFleet(Dictionary<byte, object> parameters)
		{
			var id = GetNumber(parameters, ParameterCode.Target);
			if (!FleetIds.Contains(id))
			{
				return new Answer(OperationCode.DisbandFleet, ResponseCode.Failure, "No such fleet of yours.");
			}
			_disbandedFleets.Add(id);
			return new Answer(OperationCode.DisbandFleet)
				.Raise(EventCode.FleetsRemoved, new Dictionary<ParameterCode, object> { { ParameterCode.Fleets, new[] { id } } });
		}

		private Answer RequestConstruction(OperationCode code, Dictionary<byte, object> parameters)
		{
			var buildingTypeId = GetNumber(parameters, code == OperationCode.RequestConstruction ? ParameterCode.BuildingId : ParameterCode.BuildingTypeId);
			if (GetNumber(parameters, ParameterCode.StationId) != StationId || !IsNumber(parameters, ParameterCode.ConstructionType) || buildingTypeId < 0)
			{
				return new Answer(code, ResponseCode.Failure, "Name a station of yours, a building and up or down.");
			}
			var type = (ConstructionType)GetNumber(parameters, ParameterCode.ConstructionType);
			int level;
			BuildingLevels.TryGetValue(buildingTypeId, out level);
			if (type == ConstructionType.Downgrade && level + _constructionQueue.Where(queued => queued.BuildingTypeId == buildingTypeId).Sum(queued => Step(queued)) <= 0)
			{
				return new Answer(code, ResponseCode.Failure, "The building is not built.");
			}

			var request = new ConstructionRequest(NewStation(), type, buildingTypeId, DynamicResource.None);
			_constructionQueue.Add(request);
			return new Answer(code).Raise(new ConstructionRequestAddedResponse(request));
		}

		private static int Step(ConstructionRequest request)
		{
			return request.ConstructionType == ConstructionType.Downgrade ? -1 : 1;
		}

		/// <summary>
		/// Finishes the construction at the head of the queue: it leaves the queue and the
		/// building's level changes.
		/// </summary>
		private Answer RushConstruction(Dictionary<byte, object> parameters)
		{
			if (GetNumber(parameters, ParameterCode.StationId) != StationId || _constructionQueue.Count == 0)
			{
				return new Answer(OperationCode.RushConstruction, ResponseCode.Failure, "Nothing is being built.");
			}
			var finished = _constructionQueue[0];
			_constructionQueue.RemoveAt(0);
			int level;
			BuildingLevels.TryGetValue(finished.BuildingTypeId, out level);
			BuildingLevels[finished.BuildingTypeId] = level + Step(finished);

			return new Answer(OperationCode.RushConstruction)
				.With(ParameterCode.StationId, StationId)
				.Raise(new ConstructionRequestRemovedResponse(finished))
				.Raise(new StationBuildingsUpdatedResponse
				{
					StationId = StationId,
					BuildingLevelsById = new Dictionary<int, int> { { finished.BuildingTypeId, BuildingLevels[finished.BuildingTypeId] } }
				});
		}

		/// <summary>
		/// Queues the ships and delivers them at once: the production is added, completed, and the
		/// garrison's count of the type is raised.
		/// </summary>
		private Answer ProduceUnit(Dictionary<byte, object> parameters)
		{
			var type = (UnitType)GetNumber(parameters, ParameterCode.UnitType);
			var count = GetNumber(parameters, ParameterCode.UnitStats);
			if (GetNumber(parameters, ParameterCode.StationId) != StationId || !Enum.IsDefined(typeof(UnitType), type) || count <= 0)
			{
				return new Answer(OperationCode.ProduceUnit, ResponseCode.Failure, "Name a station of yours, a ship type and how many.");
			}

			int docked;
			Garrison.TryGetValue(type, out docked);
			Garrison[type] = docked + count;
			var production = new UnitProductionRequest(NewStation(), type, count, 0, DynamicResource.None);
			return new Answer(OperationCode.ProduceUnit)
				.Raise(EventCode.UnitProductionsAdded, new Dictionary<ParameterCode, object>
				{
					{ ParameterCode.StationId, StationId },
					{ ParameterCode.UnitProductionRequest, production },
				})
				.Raise(EventCode.UnitProductionComplete, new Dictionary<ParameterCode, object> { { ParameterCode.StationId, StationId } })
				// The garrison event carries the type under UnitCount and the count under
				// DeliveredAmount, as the client reads it.
				.Raise(EventCode.GarrisonChanged, new Dictionary<ParameterCode, object>
				{
					{ ParameterCode.StationId, StationId },
					{ ParameterCode.UnitCount, type },
					{ ParameterCode.DeliveredAmount, Garrison[type] },
				});
		}

		/// <summary>
		/// Sells an amount of one resource for the other at the fixed ratio (a trader card, any
		/// card id but -1, trades one to one); the bought amount is rounded down.
		/// </summary>
		private Answer ExchangeResources(Dictionary<byte, object> parameters)
		{
			var sell = (ResourceType)GetNumber(parameters, ParameterCode.SellResources);
			var buy = (ResourceType)GetNumber(parameters, ParameterCode.GetResources);
			object value;
			parameters.TryGetValue((byte)ParameterCode.TradeAmount, out value);
			var amount = value is double ? (double)value : 0;
			var ratio = GetNumber(parameters, ParameterCode.CardId) >= 0 ? TraderExchangeRatio : ExchangeRatio;

			if (GetNumber(parameters, ParameterCode.StationID) != StationId || sell == buy
				|| !Enum.IsDefined(typeof(ResourceType), sell) || !Enum.IsDefined(typeof(ResourceType), buy))
			{
				return new Answer(OperationCode.ExchangeResources, ResponseCode.Failure, "Name a station of yours and two resources.");
			}
			if (amount <= 0 || amount > StationResources[sell])
			{
				return new Answer(OperationCode.ExchangeResources, ResponseCode.Failure, "The station has not that much to sell.");
			}

			StationResources = StationResources
				- new DynamicResource(sell, amount)
				+ new DynamicResource(buy, Math.Floor(amount / ratio));
			return new Answer(OperationCode.ExchangeResources)
				.Raise(new StationResourcesUpdatedResponse { StationId = StationId, Resources = StationResources });
		}

		private Answer MarkRead(OperationCode code, Dictionary<byte, object> parameters)
		{
			var ids = Get<int[]>(parameters, ParameterCode.ReceivedNotificationId);
			if (ids == null)
			{
				return new Answer(code, ResponseCode.Failure, "Name the notifications read.");
			}
			_notifications.RemoveAll(notification => ids.Contains(notification.Id));
			return new Answer(code);
		}
	}
}
