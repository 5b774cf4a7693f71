// Part of the game-server stand-in: the panels' requests its World answers, for the one player's
// capital station and fleets. The station and fleets are renamed; fleets are sent off with the
// library's mover of each operation (deployment, assault, raid, scan, recon, sabotage, building or
// upgrading an outpost, building a station) and their movements listed and cancelled (a cancelled
// movement's fleets come back as its mover's Cancel says); fleets are created from the garrison
// and disbanded; buildings are queued at any station of the player's and finished when rushed,
// ships are queued for production there, each at the library's cost, which the station pays,
// and time; resources are exchanged at the station's trading ratio or with a trader card;
// notifications are left for the player, listed and dismissed. The world's clock (Tick) completes
// what falls due: movements arrive, freight lands, builders build their station or outpost, a
// star mission rewards the fleets sent by the game event rules, constructions finish and
// productions deliver their ships; it runs ClockRate times faster than the rules' time. Each
// answer raises the events the client's handlers keep their lists from. Notifications go out as
// copies; a queued construction goes out as the world's own request, whose request time the
// client matches it by and cannot change. The other station, fleet and freight requests are
// answered in WorldStations.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.ClientObjects.Notifications;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Outposts;
using Prosper.GameEvents;
using Starborne.Commons;
using Starborne.Commons.Attributes;
using Starborne.Commons.Attributes.Calculators;
using Starborne.Commons.ClientObjects.Requests;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.Commons.Networking;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using Prosper.Entities.Stations;
using Starborne.Commons.Responses.Stations;
using Starborne.Shared.Commons.Entities.Events;
using Starborne.Shared.Commons.Responses;
using Starborne.Shared.Commons.Responses.Stations;
using Starborne.GameRules.Structures;
using Prosper.Attributes.Cards;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// How many units of the sold resource buy one of the bought resource with a trader card;
		/// without one the station's Trading_Ratio applies.
		/// </summary>
		public const double TraderExchangeRatio = 1;

		/// <summary>
		/// How long a movement with no speed takes, in the game's time.
		/// </summary>
		public static readonly TimeSpan MovementDuration = TimeSpan.FromMinutes(10);

		/// <summary>
		/// How many seconds of the game's time pass in a second of the clock: a run need not wait
		/// the rules' minutes.
		/// </summary>
		public double ClockRate { get; set; } = 600;

		/// <summary>
		/// The library's mover for each operation that sends fleets from their hex to a target.
		/// </summary>
		private static readonly Dictionary<OperationCode, Func<Formation, HexIndex, HexIndex, IMover>> MoverByOperation = new Dictionary<OperationCode, Func<Formation, HexIndex, HexIndex, IMover>>
		{
			{ OperationCode.RequestDeployment, (fleets, from, to) => new Deployment(fleets, from, to) },
			{ OperationCode.RequestAssault, (fleets, from, to) => new Attack(fleets, from, to) },
			{ OperationCode.RequestRaid, (fleets, from, to) => new Raid(fleets, from, to, new Cargo()) },
			{ OperationCode.Scan, (fleets, from, to) => new Scan(fleets, from, to, TimeSpan.Zero) },
			{ OperationCode.Recon, (fleets, from, to) => new Recon(fleets, from, to) },
			{ OperationCode.Omega, (fleets, from, to) => new Sabotage(fleets, from, to) },
			{ OperationCode.OutpostUpgrade, (fleets, from, to) => new OutpostUpgrade(fleets, from, to, default(OutpostUpgradeType), DynamicResource.None, null) },
			{ OperationCode.BuildOutpost, (fleets, from, to) => new BuildOutpost(fleets, from, to, new Cargo(), default(OutpostType)) },
			{ OperationCode.BuildStation, (fleets, from, to) => new BuildStation(fleets, from, to, new Cargo()) },
		};

		private readonly Dictionary<int, MovementEvent> _movements = new Dictionary<int, MovementEvent>();
		private readonly List<int> _createdFleets = new List<int>();
		private readonly List<int> _disbandedFleets = new List<int>();
		private readonly List<ConstructionRequest> _constructionQueue = new List<ConstructionRequest>();
		private readonly List<UnitProductionRequest> _productionQueue = new List<UnitProductionRequest>();

		/// <summary>
		/// The building event of the construction under way at each station that builds.
		/// </summary>
		private readonly Dictionary<int, BuildingEvent> _buildingEvents = new Dictionary<int, BuildingEvent>();
		private int _nextBuildingEventId = 1;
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
					return new[] { new Answer(code).With(ParameterCode.MovementsGetAll, _movements.Values.ToArray()) };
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
			if (fleets.Any(fleet => !FleetIds.Contains(fleet.Id) || IsMoving(fleet.Id)))
			{
				return new Answer(code, ResponseCode.Failure, "Only docked fleets of your own can be sent.");
			}

			var mover = MoverByOperation[code](new Formation(fleets.Select(fleet => NewFleet(fleet.Id))), FleetState(fleets.First().Id).Position, (HexIndex)parameters[(byte)ParameterCode.Position]);
			var answer = new Answer(code);
			// An outpost's builders carry the blueprints of the kind asked for, one the rules define.
			var outpost = mover as BuildOutpost;
			if (outpost != null)
			{
				outpost.Blueprints = (OutpostType)GetNumber(parameters, ParameterCode.OutpostType);
				if (Starborne.GameRules.Structures.OutpostRules.GetDefinition(outpost.Blueprints) == null)
				{
					return new Answer(code, ResponseCode.Failure, "No such outpost.");
				}
			}
			// Builders carry what they build with, loaded as the library's movers load it, from the
			// station they set out from, which pays for it.
			if (outpost != null || mover is BuildStation)
			{
				var builders = (ACargoMover)mover;
				var stationId = StationAt(builders.Position);
				if (stationId < 0)
				{
					return new Answer(code, ResponseCode.Failure, "Builders set out from a station of yours.");
				}
				var station = NewStation(stationId);
				builders.Cargo = outpost != null
					? BuildOutpost.Create(builders.Formation, outpost.Blueprints, builders.Destination, station).Cargo
					: BuildStation.Create(builders.Formation, builders.Destination).Cargo;
				if (!station.Affords(builders.Cargo.Resources) || builders.Cargo.IsInsufficient)
				{
					return new Answer(code, ResponseCode.Failure, "The station cannot pay for it, or the fleets cannot carry it.");
				}
				SetResources(stationId, ResourcesOf(stationId) - builders.Cargo.Resources);
				answer.Raise(new StationResourcesUpdatedResponse { StationId = stationId, Resources = ResourcesOf(stationId) });
			}
			return answer.Raise(StartMovement(mover));
		}

		/// <summary>
		/// Keeps a movement of the player's (or of another commander's), started now, and gives the
		/// event that tells the client; it goes out as the world's own, which crosses the connection
		/// as its bytes.
		/// </summary>
		private MovementsStartedResponse StartMovement(IMover mover, Player owner = null)
		{
			owner = owner ?? NewPlayer();
			mover.OwnerId = owner.Id;
			var started = new MovementEvent(owner, mover)
			{
				Id = _nextMovementId++,
				DateCreated = StarTime.Now,
				TotalDuration = Scaled(TravelTime(mover)),
			};
			_movements.Add(started.Id, started);
			return new MovementsStartedResponse(started);
		}

		/// <summary>
		/// How long the mover's trip takes in the game's time: the library's travel time at its
		/// speed, or MovementDuration for a mover with no speed.
		/// </summary>
		private TimeSpan TravelTime(IMover mover)
		{
			return mover.Speed > 0 ? TravelTimeCalculator.GetEstimatedTravelTime(NewPlayer(), mover, mover.Position, mover.Destination).GetTravelTime() : MovementDuration;
		}

		/// <summary>
		/// The clock: completes what has fallen due by now and gives the events that tell the
		/// player. Movements arrive: their fleets are at the destination, freight lands in its
		/// station's store, a star mission rewards the fleets sent; the construction and the
		/// production under way finish.
		/// </summary>
		public List<EventData> Tick()
		{
			var due = new Answer(default(OperationCode));
			foreach (var movement in _movements.Values.Where(movement => movement.IsDone).ToList())
			{
				_movements.Remove(movement.Id);
				due.Raise(new MovementsCompletedResponse { MovementIds = new[] { movement.Id } });
				foreach (var fleetId in FleetsOf(movement).Where(id => KeptFleetOf(id) != null))
				{
					KeptFleetOf(fleetId).Position = movement.To;
					due.Raise(EventCode.FleetPositionChanged, new Dictionary<ParameterCode, object> { { ParameterCode.FleetId, fleetId }, { ParameterCode.Position, movement.To } });
				}
				Build(due, movement);
				var freight = movement.Mover as Freight;
				var station = StationAt(movement.To);
				if (freight != null && station >= 0)
				{
					SetResources(station, ResourcesOf(station) + freight.Cargo);
					due.Raise(new StationResourcesUpdatedResponse { StationId = station, Resources = ResourcesOf(station) });
				}
				var mission = _gameEvents.Values.OfType<StarMission>().FirstOrDefault(kept => kept.Position == movement.To);
				// Fleets that do not meet the mission's requirements harvest nothing.
				if (movement.Type == MovementType.CompleteStarMission && mission != null && mission.FulfillsRequirements((CompleteEvent)movement.Mover))
				{
					due.Raise(EventCode.ClientNotification, new Dictionary<ParameterCode, object> { { (ParameterCode)0, StarMissionReward(mission, (CompleteEvent)movement.Mover) } });
				}
			}
			foreach (var stationId in _buildingEvents.Where(building => building.Value.IsDone).Select(building => building.Key).ToList())
			{
				FinishConstruction(due, stationId);
			}
			foreach (var production in StationIds.Select(ProductionOf).Where(head => head != null && head.TimeLeft <= TimeSpan.Zero).ToList())
			{
				Deliver(due, production.StationId, production.AmountRemaining);
			}
			return due.Events;
		}

		/// <summary>
		/// The star mission's reward by the library's game event rules, for the capital's store:
		/// the fleets harvest from its reward range as their plasma harvesting against its
		/// difficulty allows, up to their cargo space.
		/// </summary>
		private StarMissionRewardReceived StarMissionReward(StarMission mission, CompleteEvent performer)
		{
			performer.Cargo = new Cargo(performer.Formation.CargoCapacity);
			mission.RewardRange.Apply(performer, mission.GetStatResult(performer));
			var harvested = performer.Cargo.Resources;
			StationResources = StationResources + harvested;
			return new StarMissionRewardReceived
			{
				Id = _nextNotificationId++,
				OwnerId = PlayerId,
				Title = "Star mission complete",
				StarMissionPosition = mission.Position,
				ReturningTo = StationPosition,
				MetalsGained = (int)harvested.Metals,
				GasGained = (int)harvested.Gases,
				CrystalsGained = (int)harvested.Crystals,
			};
		}

		/// <summary>
		/// A span of the game's time as the clock runs it.
		/// </summary>
		private TimeSpan Scaled(TimeSpan span)
		{
			return TimeSpan.FromTicks((long)(span.Ticks / ClockRate));
		}

		/// <summary>
		/// The ids of the fleets a movement carries.
		/// </summary>
		private static IEnumerable<int> FleetsOf(MovementEvent movement)
		{
			var formation = movement.Mover as AFormationMover;
			var simple = movement.Mover as SimpleMover;
			return formation != null ? formation.Formation.Select(fleet => fleet.Id) : simple != null ? simple.Fleets.Select(fleet => fleet.Id) : Enumerable.Empty<int>();
		}

		private static PersistentNotification NewNotification(PersistentNotification notification)
		{
			return Fresh(notification);
		}

		/// <summary>
		/// Calls a movement back, as its mover's Cancel says (the list sends MoveID, the movement
		/// handler Movement): its fleets come back on the mover's return, and the answer names it.
		/// </summary>
		private Answer CancelMovement(Dictionary<byte, object> parameters)
		{
			var id = IsNumber(parameters, ParameterCode.MoveID) ? GetNumber(parameters, ParameterCode.MoveID) : GetNumber(parameters, ParameterCode.Movement);
			MovementEvent movement;
			var back = _movements.TryGetValue(id, out movement) && movement.PlayerId == PlayerId ? movement.Mover.Cancel() : null;
			if (back == null)
			{
				return new Answer(OperationCode.MovementCancel, ResponseCode.Failure, "No such movement of yours that can be called back.");
			}
			_movements.Remove(id);
			return new Answer(OperationCode.MovementCancel)
				.With(ParameterCode.MoveID, id)
				.Raise(new MovementsCanceledResponse { MovementIds = new[] { id } })
				.Raise(StartMovement(back));
		}

		private Answer RenameStation(Dictionary<byte, object> parameters)
		{
			var name = Get<string>(parameters, ParameterCode.Name);
			if (GetNumber(parameters, ParameterCode.StationId) != StationId || string.IsNullOrWhiteSpace(name))
			{
				return new Answer(OperationCode.RenameStation, ResponseCode.Failure, "Name a station of yours and its new name.");
			}
			if (name.Length < Station.StationNameMinLength || name.Length > Station.StationNameMaxLength)
			{
				return new Answer(OperationCode.RenameStation, ResponseCode.Failure, "A station's name has " + Station.StationNameMinLength + " to " + Station.StationNameMaxLength + " characters.");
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
			var stationId = GetNumber(parameters, ParameterCode.StationId);
			if (!StationIds.Contains(stationId))
			{
				return new Answer(OperationCode.CreateFleet, ResponseCode.Failure, "No such station of yours.");
			}
			if (!Enum.IsDefined(typeof(UnitType), type) || count <= 0 || string.IsNullOrEmpty(name))
			{
				return new Answer(OperationCode.CreateFleet, ResponseCode.Failure, "A fleet needs a ship type, ships and a name.");
			}
			// The ships come from the station's garrison.
			var docked = DockedAt(stationId, type);
			if (count > docked)
			{
				return new Answer(OperationCode.CreateFleet, ResponseCode.Failure, "The garrison has not that many ships.");
			}

			var id = _nextFleetId++;
			_createdFleets.Add(id);
			_fleetStates.Add(id, new KeptFleet { Name = name, Type = type, Count = count, StationId = stationId, Position = PositionOf(stationId) });
			GarrisonOf(stationId)[type] = docked - count;
			return new Answer(OperationCode.CreateFleet)
				.With(ParameterCode.FleetId, id)
				.Raise(EventCode.FleetsAdded, new Dictionary<ParameterCode, object> { { ParameterCode.Fleets, new[] { NewFleet(id) } } })
				.Raise(EventCode.GarrisonChanged, GarrisonCount(stationId, type));
		}

		/// <summary>
		/// What GarrisonChanged tells the client: how many ships of the type the station's garrison
		/// holds, the type under UnitCount and the count under DeliveredAmount, as the client reads
		/// it.
		/// </summary>
		private Dictionary<ParameterCode, object> GarrisonCount(int stationId, UnitType type)
		{
			return new Dictionary<ParameterCode, object>
			{
				{ ParameterCode.StationId, stationId },
				{ ParameterCode.UnitCount, type },
				{ ParameterCode.DeliveredAmount, DockedAt(stationId, type) },
			};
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
			var stationId = GetNumber(parameters, ParameterCode.StationId);
			if (!StationIds.Contains(stationId) || !IsNumber(parameters, ParameterCode.ConstructionType) || !BuildingRules.GetTypeIds().Contains(buildingTypeId))
			{
				return new Answer(code, ResponseCode.Failure, "Name a station of yours, a building and up or down.");
			}
			var type = (ConstructionType)GetNumber(parameters, ParameterCode.ConstructionType);
			// The station with its queue, as the library's rules read it.
			var station = NewStation(stationId);
			if (type == ConstructionType.Downgrade && station.BuildingHandler.GetLevelAfterConstruction(buildingTypeId) <= 0)
			{
				return new Answer(code, ResponseCode.Failure, "The building is not built.");
			}
			if (type == ConstructionType.Build && !BuildingRules.GetDefinition(buildingTypeId).Required.All(station.BuildingHandler.MeetsRequirements))
			{
				return new Answer(code, ResponseCode.Failure, "The station lacks the buildings this one requires.");
			}
			var cost = station.BuildingHandler.GetConstructionCost(buildingTypeId, type);
			if (!station.Affords(cost))
			{
				return new Answer(code, ResponseCode.Failure, "The station cannot pay for it.");
			}

			SetResources(stationId, ResourcesOf(stationId) - cost.ExceptDeuterium);
			var request = new ConstructionRequest(station, type, buildingTypeId, cost);
			_constructionQueue.Add(request);
			var answer = new Answer(code)
				.Raise(new ConstructionRequestAddedResponse(request))
				.Raise(new StationResourcesUpdatedResponse { StationId = stationId, Resources = ResourcesOf(stationId) });
			return QueueOf(stationId).Count == 1 ? answer.Raise(StartConstruction(stationId)) : answer;
		}

		/// <summary>
		/// The station's constructions, in the queue's order.
		/// </summary>
		private List<ConstructionRequest> QueueOf(int stationId)
		{
			return _constructionQueue.Where(queued => queued.StationId == stationId).ToList();
		}

		/// <summary>
		/// Starts the construction at the head of the station's queue now: its building event, which
		/// the clock finishes when it falls due. It takes the library's construction time at the
		/// station's levels now (its queue aside), which it is the next to change.
		/// </summary>
		private BuildingEventAddedResponse StartConstruction(int stationId)
		{
			var head = QueueOf(stationId)[0];
			var station = NewStation(stationId);
			station.ConstructionRequests.Clear();
			var duration = station.BuildingHandler.GetConstructionTime(head.BuildingTypeId, head.ConstructionType);
			var started = new BuildingEvent { Id = _nextBuildingEventId++, StationId = stationId, BuildingTypeId = head.BuildingTypeId, DateCreated = StarTime.Now, TotalDuration = Scaled(duration) }.ToBsonDocument();
			started["cTp"] = (int)head.ConstructionType;
			_buildingEvents[stationId] = BsonSerializer.Deserialize<BuildingEvent>(started);
			return new BuildingEventAddedResponse(_buildingEvents[stationId]);
		}

		private static int Step(ConstructionRequest request)
		{
			return request.ConstructionType == ConstructionType.Downgrade ? -1 : 1;
		}

		/// <summary>
		/// Finishes the construction at the head of the station's queue.
		/// </summary>
		private Answer RushConstruction(Dictionary<byte, object> parameters)
		{
			var stationId = GetNumber(parameters, ParameterCode.StationId);
			if (!StationIds.Contains(stationId) || QueueOf(stationId).Count == 0)
			{
				return new Answer(OperationCode.RushConstruction, ResponseCode.Failure, "Nothing is being built.");
			}
			return FinishConstruction(new Answer(OperationCode.RushConstruction).With(ParameterCode.StationId, stationId), stationId);
		}

		/// <summary>
		/// The construction at the head of the station's queue leaves it and the building's level
		/// changes; the next one starts.
		/// </summary>
		private Answer FinishConstruction(Answer answer, int stationId)
		{
			var finished = QueueOf(stationId)[0];
			_constructionQueue.Remove(finished);
			_buildingEvents.Remove(stationId);
			var levels = BuildingLevelsOf(stationId);
			int level;
			levels.TryGetValue(finished.BuildingTypeId, out level);
			levels[finished.BuildingTypeId] = level + Step(finished);
			if (QueueOf(stationId).Count > 0)
			{
				answer.Raise(StartConstruction(stationId));
			}

			return answer
				.Raise(new ConstructionRequestRemovedResponse(finished))
				.Raise(new StationBuildingsUpdatedResponse
				{
					StationId = stationId,
					BuildingLevelsById = new Dictionary<int, int> { { finished.BuildingTypeId, levels[finished.BuildingTypeId] } }
				});
		}

		/// <summary>
		/// Queues the ships at a station of the player's, which pays their cost; they take the
		/// library's production time. The first in the station's queue starts at once, the rest
		/// when the one before is done (the clock delivers them).
		/// </summary>
		private Answer ProduceUnit(Dictionary<byte, object> parameters)
		{
			var type = (UnitType)GetNumber(parameters, ParameterCode.UnitType);
			var count = GetNumber(parameters, ParameterCode.UnitStats);
			var stationId = GetNumber(parameters, ParameterCode.StationId);
			if (!StationIds.Contains(stationId) || !Enum.IsDefined(typeof(UnitType), type) || count <= 0)
			{
				return new Answer(OperationCode.ProduceUnit, ResponseCode.Failure, "Name a station of yours, a ship type and how many.");
			}
			var station = NewStation(stationId);
			var unitCost = new UnitStats(new Unit(type, station, 1)).GetCost();
			if (!station.Affords(unitCost * count))
			{
				return new Answer(OperationCode.ProduceUnit, ResponseCode.Failure, "The station cannot pay for that many ships.");
			}

			SetResources(stationId, ResourcesOf(stationId) - unitCost * count);
			var production = new UnitProductionRequest(station, type, count, (long)Scaled(TimeSpan.FromTicks(station.Garrison.GetProductionSpeedAsGameTime(type).Ticks * count)).TotalMilliseconds, unitCost);
			_productionQueue.Add(production);
			var answer = new Answer(OperationCode.ProduceUnit)
				.Raise(EventCode.UnitProductionsAdded, new Dictionary<ParameterCode, object>
				{
					{ ParameterCode.StationId, stationId },
					{ ParameterCode.UnitProductionRequest, production },
				})
				.Raise(new StationResourcesUpdatedResponse { StationId = stationId, Resources = ResourcesOf(stationId) });
			return ProductionOf(stationId) == production ? answer.Raise(StartProduction(stationId)) : answer;
		}

		/// <summary>
		/// The production at the head of the station's queue, or null.
		/// </summary>
		private UnitProductionRequest ProductionOf(int stationId)
		{
			return _productionQueue.FirstOrDefault(queued => queued.StationId == stationId);
		}

		/// <summary>
		/// Starts the production at the head of the station's queue now.
		/// </summary>
		private UnitProductionStartedResponse StartProduction(int stationId)
		{
			var started = StarTime.Now;
			ProductionOf(stationId).UpdateTicksStarted(started);
			return new UnitProductionStartedResponse { StationId = stationId, StartTime = started };
		}

		/// <summary>
		/// Sells an amount of one resource for the other at the station's trading ratio; the bought
		/// amount is rounded down. With a trader card of the player's (any card id but -1) it
		/// trades one to one, up to the card's free trade amount, and the card is spent.
		/// </summary>
		private Answer ExchangeResources(Dictionary<byte, object> parameters)
		{
			var sell = (ResourceType)GetNumber(parameters, ParameterCode.SellResources);
			var buy = (ResourceType)GetNumber(parameters, ParameterCode.GetResources);
			object value;
			parameters.TryGetValue((byte)ParameterCode.TradeAmount, out value);
			var amount = value is double ? (double)value : 0;
			var stationId = GetNumber(parameters, ParameterCode.StationID);
			var cardId = GetNumber(parameters, ParameterCode.CardId);
			var card = cardId >= 0 ? CardHandler.GetCardWithId(cardId) : null;
			var freeAmount = card == null ? 0 : card.Effects.Where(effect => effect.TargetAttribute == Attrib.Max_Trade_Amount_For_Free).Sum(effect => effect.Modifier);

			if (!StationIds.Contains(stationId) || sell == buy
				|| !Enum.IsDefined(typeof(ResourceType), sell) || !Enum.IsDefined(typeof(ResourceType), buy))
			{
				return new Answer(OperationCode.ExchangeResources, ResponseCode.Failure, "Name a station of yours and two resources.");
			}
			if (cardId >= 0 && (card == null || !Cards.OwnsCard(card.ID) || freeAmount <= 0))
			{
				return new Answer(OperationCode.ExchangeResources, ResponseCode.Failure, "The player has no such trader card.");
			}
			if (amount <= 0 || amount > ResourcesOf(stationId)[sell] || (card != null && amount > freeAmount))
			{
				return new Answer(OperationCode.ExchangeResources, ResponseCode.Failure, "The station has not that much to sell, or the trader card trades less.");
			}

			var ratio = card != null ? TraderExchangeRatio : NewStation(stationId).Stats[Attrib.Trading_Ratio];
			SetResources(stationId, ResourcesOf(stationId)
				- new DynamicResource(sell, amount)
				+ new DynamicResource(buy, Math.Floor(amount / ratio)));
			var answer = new Answer(OperationCode.ExchangeResources)
				.Raise(new StationResourcesUpdatedResponse { StationId = stationId, Resources = ResourcesOf(stationId) });
			if (card != null)
			{
				Cards.RemoveCard(card.ID);
				answer.Raise(EventCode.REMOVE_CARDS, new Dictionary<ParameterCode, object> { { ParameterCode.CARD_ID, new[] { card.ID } } });
			}
			return answer;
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
