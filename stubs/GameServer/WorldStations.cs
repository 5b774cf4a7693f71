// Part of the game-server stand-in: the fleet, station and freight requests of the panels that
// WorldPanels.cs leaves to it. The world keeps the player's other stations (a station is added as
// the player's with AddStation), each station's level and settings, which station is the capital,
// and each fleet's ships, supplier and hex, and other commanders' fleets visiting the player's
// stations (DockFleetOf). Ships move between a fleet and the garrison of the station it sits at;
// a fleet is handed to another station, and a fleet away from the station that supplies it (or a
// visitor) is sent home; a station is upgraded up to the rules' top level; the capital
// moves once; settings are stored; a queued construction is stopped; resources are freighted
// between two stations; a builder card finishes the construction under way; the ships produced so
// far are delivered, and queued productions cancelled. The world also keeps the game events on the
// map (AddStarMission, AddFleetEvent, pushed to the clients connected and carried in the join):
// fleets are sent to one, and the player's own fleet event is ignored. Each answer raises the
// events the client's handlers keep their lists from. Other commanders' stations
// (AddStationOf) and trade posts (AddTradePost) stand on the map too: a trader sent from the
// player's trade post to another commander's sets up the trade link between them, kept and listed;
// the empire's covert operatives are deposited, and one is spent on a spy mission or a fake
// assault, each sent from a station of the player's toward the target hex.
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Cards;
using Prosper.Board;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.GamePieces.Structures;
using Starborne.Commons;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses.Empires;
using Starborne.Commons.Responses.Outposts;
using Starborne.Commons.Responses.Stations;
using Starborne.GameRules.Structures;
using Starborne.GameRules.Units;
using Starborne.Players;
using Starborne.Shared.Commons.Responses;
using Starborne.Shared.Commons.Responses.Stations;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// What the world keeps of a fleet: its name, its ships, the station that supplies it and the
		/// hex it is at.
		/// </summary>
		private class KeptFleet
		{
			public short OwnerId = PlayerId;
			public string Name;
			public UnitType Type;
			public int Count;
			public int StationId;
			public HexIndex Position;
		}

		/// <summary>
		/// A station of the player's besides the first: where it stands, its name, its store,
		/// the ships docked at it and its building levels.
		/// </summary>
		private class OtherStation
		{
			public HexIndex Position;
			public string Name;
			public DynamicResource Resources;
			public readonly Dictionary<UnitType, int> Garrison = new Dictionary<UnitType, int>();
			public readonly Dictionary<int, int> BuildingLevels = new Dictionary<int, int>();
		}

		/// <summary>
		/// A station of another commander's: whose it is, where it stands and its name.
		/// </summary>
		private class ForeignStation
		{
			public short OwnerId;
			public HexIndex Position;
			public string Name;
		}

		/// <summary>
		/// A trade post, or an outpost of another kind: the station it belongs to and its hex.
		/// </summary>
		private class KeptTradePost
		{
			public int StationId;
			public HexIndex Position;
			public OutpostType Type = OutpostType.TradePost;
		}

		private readonly Dictionary<int, ForeignStation> _foreignStations = new Dictionary<int, ForeignStation>();
		private readonly Dictionary<int, KeptTradePost> _tradePosts = new Dictionary<int, KeptTradePost>();
		private readonly Dictionary<int, KeptTradePost> _outposts = new Dictionary<int, KeptTradePost>();
		private readonly List<TradeLink> _tradeLinks = new List<TradeLink>();
		private int _nextTradePostId = 1;

		/// <summary>
		/// The points of the empire's operative generator: deposits add to them beyond the cap, as
		/// the library's Empire keeps them; a spy mission or fake assault spends one.
		/// </summary>
		public double Operatives { get; private set; }

		private readonly Dictionary<int, KeptFleet> _fleetStates = new Dictionary<int, KeptFleet>();
		private readonly List<int> _visitingFleets = new List<int>();
		private readonly Dictionary<int, OtherStation> _otherStations = new Dictionary<int, OtherStation>();
		private readonly Dictionary<int, StationSettings> _stationSettings = new Dictionary<int, StationSettings>();
		private readonly Dictionary<ObjectId, GameEvent> _gameEvents = new Dictionary<ObjectId, GameEvent>();
		private int _nextStationId = StationId + 1;
		private int _nextGameEventId = 1;

		/// <summary>
		/// The stations' levels by station id; a station not listed is at level 1.
		/// </summary>
		public readonly Dictionary<int, int> StationLevels = new Dictionary<int, int>();

		/// <summary>
		/// The station that is the empire's capital; the first station until the capital moves.
		/// </summary>
		public int CapitalId { get; private set; } = StationId;

		/// <summary>
		/// Whether the capital has moved: it moves once in a game.
		/// </summary>
		public bool HasRelocatedCapital { get; private set; }

		/// <summary>
		/// The player's stations: the first one and those added since.
		/// </summary>
		public IEnumerable<int> StationIds
		{
			get { return new[] { StationId }.Concat(_otherStations.Keys); }
		}

		/// <summary>
		/// Gives the player another station on a hex, with a store of resources; returns its id.
		/// </summary>
		public int AddStation(HexIndex position, string name, DynamicResource resources)
		{
			var id = _nextStationId++;
			_otherStations.Add(id, new OtherStation { Position = position, Name = name, Resources = resources });
			return id;
		}

		/// <summary>
		/// Gives another commander a station on a hex; returns its id.
		/// </summary>
		public int AddStationOf(short commanderId, HexIndex position, string name)
		{
			var id = _nextStationId++;
			_foreignStations.Add(id, new ForeignStation { OwnerId = commanderId, Position = position, Name = name });
			return id;
		}

		/// <summary>
		/// Docks a fleet of another commander's at a station of the player's, where it visits; its
		/// home is the commander's first station (AddStationOf). Returns its id.
		/// </summary>
		public int DockFleetOf(short commanderId, int stationId, UnitType type, int count, string name)
		{
			var id = _nextFleetId++;
			var home = _foreignStations.First(station => station.Value.OwnerId == commanderId).Key;
			_visitingFleets.Add(id);
			_fleetStates.Add(id, new KeptFleet { OwnerId = commanderId, Name = name, Type = type, Count = count, StationId = home, Position = PositionOf(stationId) });
			return id;
		}

		/// <summary>
		/// Builds a trade post of the station's on a hex; returns its id.
		/// </summary>
		public int AddTradePost(int stationId, HexIndex position)
		{
			var id = _nextTradePostId++;
			_tradePosts.Add(id, new KeptTradePost { StationId = stationId, Position = position });
			return id;
		}

		/// <summary>
		/// The trade post as the client gets it.
		/// </summary>
		public TradePost NewTradePost(int id)
		{
			var kept = _tradePosts[id];
			return new TradePost(NewStation(kept.StationId), kept.Position) { Id = id };
		}

		/// <summary>
		/// The station with the id as the client gets it: the first one as NewStation builds it,
		/// another one from what the world keeps of it.
		/// </summary>
		public Station NewStation(int id)
		{
			if (id == StationId)
			{
				return NewStation();
			}
			ForeignStation foreign;
			if (_foreignStations.TryGetValue(id, out foreign))
			{
				// A commander's empire is numbered as its player.
				var theirs = new Station(id, foreign.OwnerId, foreign.Position, foreign.Name, RestrictionType.AlliesOnly,
					new StatModifiers(), null, 1, new ResourceHandler(DynamicResource.None, DynamicResource.None, 10000));
				theirs.SetGarrison(new UnitProducer(theirs));
				return theirs;
			}
			var other = _otherStations[id];
			var station = new Station(id, EmpireId, other.Position, other.Name, RestrictionType.AlliesOnly,
				new StatModifiers(), null, LevelOf(id),
				new ResourceHandler(other.Resources, new DynamicResource(100, 100, 100, 100), 10000));
			station.SetGarrison(new UnitProducer(station));
			AttachKeptCards(station);
			ListBuildings(station, other.BuildingLevels);
			station.ConstructionRequests.AddRange(QueueOf(id));
			return station;
		}

		/// <summary>
		/// The station lists every building type of the rules at its level (0: not built), as a
		/// station of the rules does.
		/// </summary>
		private static void ListBuildings(Station station, Dictionary<int, int> levels)
		{
			foreach (var typeId in BuildingRules.GetTypeIds())
			{
				int level;
				levels.TryGetValue(typeId, out level);
				station.Buildings[typeId] = level;
			}
		}

		public int LevelOf(int stationId)
		{
			int level;
			return StationLevels.TryGetValue(stationId, out level) ? level : 1;
		}

		/// <summary>
		/// How many ships of the type are docked at the station.
		/// </summary>
		public int DockedAt(int stationId, UnitType type)
		{
			int count;
			return GarrisonOf(stationId).TryGetValue(type, out count) ? count : 0;
		}

		/// <summary>
		/// The fleet's ships, or -1 for a fleet the player does not have.
		/// </summary>
		public int FleetCount(int fleetId)
		{
			var fleet = FleetState(fleetId);
			return fleet == null ? -1 : fleet.Count;
		}

		/// <summary>
		/// Places a star mission on a hex, rewarding 100 to 300 metal; returns its id.
		/// </summary>
		public ObjectId AddStarMission(HexIndex position, int level)
		{
			var reward = new ResourceRangeReward(new DynamicResource(ResourceType.Metal, 100), new DynamicResource(ResourceType.Metal, 300));
			var mission = new StarMission(_nextGameEventId++, level, position, reward) { Id = ObjectId.GenerateNewId(), TimerEnd = StarTime.Now + ActiveTime(level) };
			_gameEvents.Add(mission.Id, mission);
			Push(EventCode.MissionDiscovered, new Dictionary<ParameterCode, object> { { ParameterCode.Event, new[] { NewGameEvent(mission.Id) } } });
			return mission.Id;
		}

		/// <summary>
		/// How long a game event of the level stays active, by the world's game event rules (the
		/// active time of the level's group, as GameEventRules.GetFleetEventDurationByDifficulty).
		/// </summary>
		private TimeSpan ActiveTime(int level)
		{
			var rules = Newtonsoft.Json.JsonConvert.DeserializeObject<GameEventDefinitions>(System.IO.File.ReadAllText(System.IO.Path.Combine(RulesFolder, "GAME_EVENT_DEFINITIONS.json")));
			return TimeSpan.FromMinutes(rules.FleetEventActiveTimeByGroup[level - 1] * rules.FleetEventDurationModifier);
		}

		/// <summary>
		/// Places an active fleet event of the player's on a hex, rewarding an event cache; returns
		/// its id.
		/// </summary>
		public ObjectId AddFleetEvent(HexIndex position, string name, int level)
		{
			var cache = new RandomCache(CacheType.Event, CacheRarity.Steel, new int[0]);
			var fleetEvent = new FleetEvent(_nextGameEventId++, name, cache, PlayerId, 0, level) { Id = ObjectId.GenerateNewId() };
			fleetEvent.SetPosition(position);
			fleetEvent.SetState(GameEventState.Active);
			_gameEvents.Add(fleetEvent.Id, fleetEvent);
			Push(EventCode.FleetEventAdded, new Dictionary<ParameterCode, object> { { ParameterCode.Event, new[] { NewGameEvent(fleetEvent.Id) } } });
			return fleetEvent.Id;
		}

		/// <summary>
		/// The game events on the map as the join carries them: the star missions discovered, the
		/// fleet events added.
		/// </summary>
		private Answer GameEventsKnown(Answer answer)
		{
			return answer
				.Raise(EventCode.MissionDiscovered, new Dictionary<ParameterCode, object> { { ParameterCode.Event, GameEventIds.Where(id => _gameEvents[id] is StarMission).Select(NewGameEvent).ToArray() } })
				.Raise(EventCode.FleetEventAdded, new Dictionary<ParameterCode, object> { { ParameterCode.Event, GameEventIds.Where(id => _gameEvents[id] is FleetEvent).Select(NewGameEvent).ToArray() } });
		}

		public IEnumerable<ObjectId> GameEventIds
		{
			get { return _gameEvents.Keys; }
		}

		/// <summary>
		/// The game event as the client gets it, a copy of the world's.
		/// </summary>
		public GameEvent NewGameEvent(ObjectId id)
		{
			var kept = _gameEvents[id];
			var mission = kept as StarMission;
			if (mission != null)
			{
				return new StarMission(mission.GameEventID, mission.Level, mission.Position, mission.RewardRange) { Id = mission.Id, TimerEnd = mission.TimerEnd };
			}
			var fleetEvent = (FleetEvent)kept;
			var copy = new FleetEvent(fleetEvent.GameEventID, fleetEvent.Name, fleetEvent.Cache, fleetEvent.PlayerId, fleetEvent.GroupIndex, fleetEvent.Level) { Id = fleetEvent.Id };
			copy.SetPosition(fleetEvent.Position);
			copy.SetState(fleetEvent.GetState());
			return copy;
		}

		private HexIndex PositionOf(int stationId)
		{
			return stationId == StationId ? StationPosition : _otherStations[stationId].Position;
		}

		private DynamicResource ResourcesOf(int stationId)
		{
			return stationId == StationId ? StationResources : _otherStations[stationId].Resources;
		}

		private void SetResources(int stationId, DynamicResource resources)
		{
			if (stationId == StationId)
			{
				StationResources = resources;
			}
			else
			{
				_otherStations[stationId].Resources = resources;
			}
		}

		private Dictionary<UnitType, int> GarrisonOf(int stationId)
		{
			return stationId == StationId ? Garrison : _otherStations[stationId].Garrison;
		}

		private Dictionary<int, int> BuildingLevelsOf(int stationId)
		{
			return stationId == StationId ? BuildingLevels : _otherStations[stationId].BuildingLevels;
		}

		/// <summary>
		/// The player's station on the hex, or -1.
		/// </summary>
		private int StationAt(HexIndex position)
		{
			return StationIds.Where(id => PositionOf(id) == position).DefaultIfEmpty(-1).First();
		}

		/// <summary>
		/// What the world keeps of a fleet of the player's, or null. The first fleet starts as
		/// NewFleet gives it.
		/// </summary>
		private KeptFleet FleetState(int fleetId)
		{
			if (!FleetIds.Contains(fleetId))
			{
				return null;
			}
			KeptFleet state;
			if (!_fleetStates.TryGetValue(fleetId, out state))
			{
				var fleet = NewFleet();
				state = new KeptFleet { Name = fleet.Name, Type = fleet.Type, Count = fleet.Count, StationId = fleet.StationId, Position = fleet.Position };
				_fleetStates.Add(fleetId, state);
			}
			return state;
		}

		/// <summary>
		/// What the world keeps of a fleet of the player's or of a visitor's, or null.
		/// </summary>
		private KeptFleet KeptFleetOf(int fleetId)
		{
			return FleetState(fleetId) ?? (_visitingFleets.Contains(fleetId) ? _fleetStates[fleetId] : null);
		}

		private bool IsMoving(int fleetId)
		{
			return _movements.Values.Any(movement => FleetsOf(movement).Contains(fleetId));
		}

		/// <summary>
		/// The requests answered here; null for an operation the stand-in does not keep.
		/// </summary>
		private IEnumerable<Answer> AnswerStations(Session session, OperationCode code, Dictionary<byte, object> parameters)
		{
			switch (code)
			{
				case OperationCode.UnitTransfer:
					return new[] { TransferUnits(code, GetNumber(parameters, ParameterCode.Target), parameters, ParameterCode.CountDelta) };
				case OperationCode.SetFleetCount:
					return new[] { TransferUnits(code, GetNumber(parameters, ParameterCode.FleetId), parameters, ParameterCode.Count) };
				case OperationCode.TransferFleet:
					return new[] { TransferFleet(parameters) };
				case OperationCode.SendFleetHome:
					return new[] { SendFleetHome(parameters) };
				case OperationCode.UpgradeStation:
					return new[] { UpgradeStation(parameters) };
				case OperationCode.ChangeCapital:
					return new[] { ChangeCapital(parameters) };
				case OperationCode.UpdateStationSettings:
					return new[] { UpdateStationSettings(parameters) };
				case OperationCode.StopStationConstruction:
					return new[] { StopConstruction(parameters) };
				case OperationCode.PRODUCTION_DELIVER:
					return new[] { DeliverProduction(parameters) };
				case OperationCode.PRODUCTION_CANCEL:
					return new[] { CancelProductions(parameters) };
				case OperationCode.AssignBuilderToActiveConstruction:
					return new[] { AssignBuilder(parameters) };
				case OperationCode.Create:
					return new[] { SendFreight(parameters) };
				case OperationCode.StarmissionStarted:
					return new[] { SendToGameEvent(parameters) };
				case OperationCode.GameEventSetToInvalid:
					return new[] { IgnoreFleetEvent(parameters) };
				case OperationCode.NewTrade:
					return new[] { StartTrade(parameters) };
				case OperationCode.GetAllTradeLinks:
					return new[]
					{
						new Answer(code)
							.With(ParameterCode.TradeLinkData, _tradeLinks.Select(Copy).ToArray())
							.With(ParameterCode.ETradeLineData, new TradeLine[0])
					};
				case OperationCode.SendSpyMission:
					return new[] { SendOperative(code, CapitalId, parameters, MovementType.Sabotage) };
				case OperationCode.SendFakeAttack:
					return new[] { SendOperative(code, GetNumber(parameters, ParameterCode.StationId), parameters, MovementType.Assault) };
				case OperationCode.CovertOpDeposit:
					return new[] { DepositOperatives(parameters) };
				default:
					return null;
			}
		}

		/// <summary>
		/// Moves ships between a fleet and the garrison of the station it is docked at: a positive
		/// change takes them from the garrison, a negative one gives them back.
		/// </summary>
		private Answer TransferUnits(OperationCode code, int fleetId, Dictionary<byte, object> parameters, ParameterCode deltaCode)
		{
			var fleet = FleetState(fleetId);
			var station = fleet == null ? -1 : StationAt(fleet.Position);
			if (fleet == null || station < 0 || IsMoving(fleetId))
			{
				return new Answer(code, ResponseCode.Failure, "Name a fleet of yours docked at a station of yours.");
			}
			if (!IsNumber(parameters, deltaCode))
			{
				return new Answer(code, ResponseCode.Failure, "Name how many ships move.");
			}
			var delta = GetNumber(parameters, deltaCode);
			var docked = DockedAt(station, fleet.Type);
			if (delta > docked || fleet.Count + delta < 0)
			{
				return new Answer(code, ResponseCode.Failure, "There are not that many ships to move.");
			}

			fleet.Count += delta;
			GarrisonOf(station)[fleet.Type] = docked - delta;
			return new Answer(code)
				.Raise(EventCode.FleetUnitsChanged, new Dictionary<ParameterCode, object> { { ParameterCode.FleetId, fleetId }, { ParameterCode.UnitCount, fleet.Count } })
				.Raise(EventCode.GarrisonChanged, GarrisonCount(station, fleet.Type));
		}

		/// <summary>
		/// Hands the fleets to another station of the player's, which supplies them from now on;
		/// they stay where they are.
		/// </summary>
		private Answer TransferFleet(Dictionary<byte, object> parameters)
		{
			var stationId = GetNumber(parameters, ParameterCode.TargetStation);
			var fleets = Get<IEnumerable<Fleet>>(parameters, ParameterCode.Formation);
			if (!StationIds.Contains(stationId) || fleets == null || !fleets.Any() || fleets.Any(fleet => FleetState(fleet.Id) == null))
			{
				return new Answer(OperationCode.TransferFleet, ResponseCode.Failure, "Name fleets of yours and a station of yours.");
			}

			var answer = new Answer(OperationCode.TransferFleet);
			foreach (var fleet in fleets)
			{
				FleetState(fleet.Id).StationId = stationId;
				answer.Raise(EventCode.FleetSupplierChanged, new Dictionary<ParameterCode, object> { { ParameterCode.FleetId, fleet.Id }, { ParameterCode.StationId, stationId } });
			}
			return answer;
		}

		/// <summary>
		/// Sends a fleet that is away from the station supplying it back there: a fleet of the
		/// player's, or another commander's visiting a station of the player's.
		/// </summary>
		private Answer SendFleetHome(Dictionary<byte, object> parameters)
		{
			var id = GetNumber(parameters, ParameterCode.FleetId);
			var fleet = KeptFleetOf(id);
			// A visitor is sent home only from a station of the player's.
			if (fleet == null || IsMoving(id) || (fleet.OwnerId != PlayerId && StationAt(fleet.Position) < 0))
			{
				return new Answer(OperationCode.SendFleetHome, ResponseCode.Failure, "Name a fleet of yours, or a visitor at a station of yours, that is not under way.");
			}
			var home = _foreignStations.ContainsKey(fleet.StationId) ? _foreignStations[fleet.StationId].Position : PositionOf(fleet.StationId);
			if (fleet.Position == home)
			{
				return new Answer(OperationCode.SendFleetHome, ResponseCode.Failure, "The fleet is at home.");
			}

			var returning = StartMovement(new ReturnMove(new Formation(NewFleet(id)), fleet.Position, home), PlayerWithId(fleet.OwnerId));
			return new Answer(OperationCode.SendFleetHome).Raise(returning);
		}

		/// <summary>
		/// The fleet as the world keeps it.
		/// </summary>
		private Fleet NewFleet(int id)
		{
			var fleet = KeptFleetOf(id);
			var built = NewFleet(id, fleet.Type, fleet.Count, fleet.Name, fleet.OwnerId);
			built.SetSupplier(NewStation(fleet.StationId));
			built.SetPosition(fleet.Position);
			return built;
		}

		/// <summary>
		/// Raises the station a level, as the library's Station.CanUpgrade allows (the rules' top
		/// level and the level its influence yield reaches); the station pays the recipe of the
		/// level it rises to, as the station panel prices it.
		/// </summary>
		private Answer UpgradeStation(Dictionary<byte, object> parameters)
		{
			var id = GetNumber(parameters, ParameterCode.StationId);
			if (!StationIds.Contains(id))
			{
				return new Answer(OperationCode.UpgradeStation, ResponseCode.Failure, "No such station of yours.");
			}
			var station = NewStation(id);
			if (!station.CanUpgrade())
			{
				return new Answer(OperationCode.UpgradeStation, ResponseCode.Failure, "The station is at the top level or its influence allows no higher one.");
			}
			var cost = StationRules.GetRecipe(station.Level + 1).GetResourceCost();
			if (!station.Affords(cost))
			{
				return new Answer(OperationCode.UpgradeStation, ResponseCode.Failure, "The station cannot pay for the upgrade.");
			}

			SetResources(id, ResourcesOf(id) - cost.ExceptDeuterium);
			StationLevels[id] = LevelOf(id) + 1;
			return new Answer(OperationCode.UpgradeStation)
				.Raise(new StationResourcesUpdatedResponse { StationId = id, Resources = ResourcesOf(id) })
				.Raise(new StationLevelUpdatedResponse { StationId = id, Level = StationLevels[id] });
		}

		/// <summary>
		/// Makes another station of the player's the capital, once in a game.
		/// </summary>
		private Answer ChangeCapital(Dictionary<byte, object> parameters)
		{
			var id = GetNumber(parameters, ParameterCode.StationId);
			if (!StationIds.Contains(id) || id == CapitalId)
			{
				return new Answer(OperationCode.ChangeCapital, ResponseCode.Failure, "Name a station of yours that is not the capital.");
			}
			if (HasRelocatedCapital)
			{
				return new Answer(OperationCode.ChangeCapital, ResponseCode.Failure, "The capital has moved once already.");
			}

			CapitalId = id;
			HasRelocatedCapital = true;
			return new Answer(OperationCode.ChangeCapital)
				.Raise(new EmpireCapitalSetResponse { StationId = id, IsChangeAllowed = false });
		}

		/// <summary>
		/// Stores the station's settings; the response carries a copy, which the station handler
		/// applies.
		/// </summary>
		private Answer UpdateStationSettings(Dictionary<byte, object> parameters)
		{
			var id = GetNumber(parameters, ParameterCode.StationId);
			var settings = Get<StationSettings>(parameters, ParameterCode.StationSettings);
			if (!StationIds.Contains(id) || settings == null)
			{
				return new Answer(OperationCode.UpdateStationSettings, ResponseCode.Failure, "Name a station of yours and its settings.");
			}

			_stationSettings[id] = new StationSettings { ConversionRate = settings.ConversionRate, DockingRestriction = settings.DockingRestriction };
			return new Answer(OperationCode.UpdateStationSettings)
				.With(ParameterCode.StationId, id)
				.With(ParameterCode.StationSettings, new StationSettings { ConversionRate = settings.ConversionRate, DockingRestriction = settings.DockingRestriction });
		}

		/// <summary>
		/// Takes the construction at the queue index out of the station's queue; the station gets
		/// back the library's refund of it.
		/// </summary>
		private Answer StopConstruction(Dictionary<byte, object> parameters)
		{
			var index = GetNumber(parameters, ParameterCode.QueueIndex);
			var stationId = GetNumber(parameters, ParameterCode.StationId);
			if (!StationIds.Contains(stationId) || index < 0 || index >= QueueOf(stationId).Count)
			{
				return new Answer(OperationCode.StopStationConstruction, ResponseCode.Failure, "Name a construction queued at a station of yours.");
			}

			var stopped = QueueOf(stationId)[index];
			_constructionQueue.Remove(stopped);
			SetResources(stationId, ResourcesOf(stationId) + stopped.Refund);
			var answer = new Answer(OperationCode.StopStationConstruction)
				.Raise(new ConstructionRequestRemovedResponse(stopped))
				.Raise(new StationResourcesUpdatedResponse { StationId = stationId, Resources = ResourcesOf(stationId) });
			if (index > 0)
			{
				return answer;
			}
			// The construction under way stopped: the next one starts.
			_buildingEvents.Remove(stationId);
			return QueueOf(stationId).Count > 0 ? answer.Raise(StartConstruction(stationId)) : answer;
		}

		/// <summary>
		/// Loads resources at one station of the player's for another: they leave the first
		/// station's store at once and travel as a freight movement.
		/// </summary>
		private Answer SendFreight(Dictionary<byte, object> parameters)
		{
			var from = IsPosition(parameters, ParameterCode.PositionFrom) ? StationAt((HexIndex)parameters[(byte)ParameterCode.PositionFrom]) : -1;
			var to = IsPosition(parameters, ParameterCode.PositionTo) ? StationAt((HexIndex)parameters[(byte)ParameterCode.PositionTo]) : -1;
			object value;
			parameters.TryGetValue((byte)ParameterCode.Resources, out value);
			if (from < 0 || to < 0 || from == to || !(value is DynamicResource))
			{
				return new Answer(OperationCode.Create, ResponseCode.Failure, "Name resources and two stations of yours.");
			}
			var cargo = (DynamicResource)value;
			if (!(cargo >= DynamicResource.None) || cargo.Total <= 0 || !(ResourcesOf(from) >= cargo))
			{
				return new Answer(OperationCode.Create, ResponseCode.Failure, "The station has not that much to send.");
			}

			SetResources(from, ResourcesOf(from) - cargo);
			var freight = StartMovement(new Freight { Position = PositionOf(from), Destination = PositionOf(to), Cargo = cargo, NoFreighters = 1, Speed = UnitRules.GetBaseStats(UnitType.Freighter)[Attrib.UNIT_SPD] * GameRules.UnitSpeedModifier });
			return new Answer(OperationCode.Create)
				.Raise(new StationResourcesUpdatedResponse { StationId = from, Resources = ResourcesOf(from) })
				.Raise(freight);
		}

		/// <summary>
		/// Sends docked fleets of the player's to the game event on a hex: to a star mission to
		/// harvest it, to another event to complete it.
		/// </summary>
		private Answer SendToGameEvent(Dictionary<byte, object> parameters)
		{
			var fleets = Get<IEnumerable<Fleet>>(parameters, ParameterCode.Formation);
			var target = IsPosition(parameters, ParameterCode.Position)
				? _gameEvents.Values.FirstOrDefault(gameEvent => gameEvent.Position == (HexIndex)parameters[(byte)ParameterCode.Position])
				: null;
			if (target == null)
			{
				return new Answer(OperationCode.StarmissionStarted, ResponseCode.Failure, "There is no event on that hex.");
			}
			if (fleets == null || !fleets.Any() || fleets.Any(fleet => FleetState(fleet.Id) == null || IsMoving(fleet.Id)))
			{
				return new Answer(OperationCode.StarmissionStarted, ResponseCode.Failure, "Only docked fleets of your own can be sent.");
			}

			var sent = StartMovement(new CompleteEvent(new Formation(fleets.Select(fleet => NewFleet(fleet.Id))), FleetState(fleets.First().Id).Position, target.Position, new Cargo(), 0, 1,
				target is StarMission ? MovementType.CompleteStarMission : MovementType.CompleteEvent));
			return new Answer(OperationCode.StarmissionStarted).Raise(sent);
		}

		/// <summary>
		/// The player's own fleet event with the id, or null.
		/// </summary>
		private FleetEvent OwnFleetEvent(ObjectId id)
		{
			GameEvent kept;
			var fleetEvent = _gameEvents.TryGetValue(id, out kept) ? kept as FleetEvent : null;
			return fleetEvent != null && fleetEvent.PlayerId == PlayerId ? fleetEvent : null;
		}

		/// <summary>
		/// Discards a fleet event of the player's: it leaves the map.
		/// </summary>
		private Answer IgnoreFleetEvent(Dictionary<byte, object> parameters)
		{
			var id = Get<ObjectId>(parameters, ParameterCode.Id);
			var fleetEvent = OwnFleetEvent(id);
			if (fleetEvent == null)
			{
				return new Answer(OperationCode.GameEventSetToInvalid, ResponseCode.Failure, "No such fleet event of yours.");
			}

			fleetEvent.SetState(GameEventState.Discarded);
			_gameEvents.Remove(id);
			return new Answer(OperationCode.GameEventSetToInvalid)
				.Raise(EventCode.FleetEventRemoved, new Dictionary<ParameterCode, object> { { ParameterCode.EventId, new[] { id } } });
		}

		/// <summary>
		/// Sends a trader from the player's trade post to another commander's: the link between
		/// the two posts is set up on the first trade, and the trader sets off toward the other
		/// post (it never arrives, so the link keeps its level).
		/// </summary>
		private Answer StartTrade(Dictionary<byte, object> parameters)
		{
			var from = IsPosition(parameters, ParameterCode.Origin) ? TradePostAt((HexIndex)parameters[(byte)ParameterCode.Origin]) : -1;
			var to = IsPosition(parameters, ParameterCode.Destination) ? TradePostAt((HexIndex)parameters[(byte)ParameterCode.Destination]) : -1;
			if (from < 0 || to < 0 || !StationIds.Contains(_tradePosts[from].StationId))
			{
				return new Answer(OperationCode.NewTrade, ResponseCode.Failure, "Trade from a trade post of yours to another trade post.");
			}
			// As Trade.IsValid says: a post trades only with another commander's post.
			if (StationIds.Contains(_tradePosts[to].StationId))
			{
				return new Answer(OperationCode.NewTrade, ResponseCode.Failure, "You cannot trade with your own trade post.");
			}
			if (_movements.Values.Any(movement => movement.Mover.Type == MovementType.Trade && movement.Mover.Position == _tradePosts[from].Position))
			{
				return new Answer(OperationCode.NewTrade, ResponseCode.Failure, "A trader is already under way from this post.");
			}

			var link = _tradeLinks.FirstOrDefault(kept => kept.AId == System.Math.Min(from, to) && kept.BId == System.Math.Max(from, to));
			if (link == null)
			{
				link = new TradeLink(NewTradePost(from), NewTradePost(to));
				_tradeLinks.Add(link);
			}
			var trader = StartMovement(new SimpleMover
			{
				OwnerId = PlayerId,
				Position = _tradePosts[from].Position,
				Destination = _tradePosts[to].Position,
				Type = MovementType.Trade,
				Fleets = new List<Fleet>(),
			});
			return new Answer(OperationCode.NewTrade)
				.Raise(EventCode.TradeLinksUpdated, new Dictionary<ParameterCode, object> { { ParameterCode.TradeLinkData, new[] { Copy(link) } } })
				.Raise(trader);
		}

		/// <summary>
		/// The trade post on the hex, or -1.
		/// </summary>
		private int TradePostAt(HexIndex position)
		{
			return _tradePosts.Where(post => post.Value.Position == position).Select(post => post.Key).DefaultIfEmpty(-1).First();
		}

		/// <summary>
		/// The link as the client gets it, a copy of the world's.
		/// </summary>
		private static TradeLink Copy(TradeLink link)
		{
			return MongoDB.Bson.Serialization.BsonSerializer.Deserialize<TradeLink>(link.ToBson());
		}

		/// <summary>
		/// Sends one of the empire's operatives from a station of the player's toward another
		/// commander's station: a spy mission, or a fake assault shown as an assault.
		/// </summary>
		private Answer SendOperative(OperationCode code, int stationId, Dictionary<byte, object> parameters, MovementType type)
		{
			var target = IsPosition(parameters, ParameterCode.MapPosition) ? (HexIndex)parameters[(byte)ParameterCode.MapPosition] : HexIndex.Unknown;
			if (!StationIds.Contains(stationId) || _foreignStations.Values.All(station => station.Position != target))
			{
				return new Answer(code, ResponseCode.Failure, "Send operatives from a station of yours to another commander's station.");
			}
			if (Operatives < 1)
			{
				return new Answer(code, ResponseCode.Failure, "No available operatives.");
			}

			Operatives -= 1;
			object speed;
			parameters.TryGetValue((byte)ParameterCode.GameCoeficient, out speed);
			var sent = StartMovement(new SimpleMover
			{
				OwnerId = PlayerId,
				Position = PositionOf(stationId),
				Destination = target,
				Type = type,
				Speed = speed is double ? (double)speed : 0,
				Fleets = new List<Fleet>(),
			});
			return new Answer(code)
				.Raise(EventCode.OperativeValue, new Dictionary<ParameterCode, object> { { ParameterCode.EmpireId, EmpireId }, { ParameterCode.Variable, Operatives } })
				.Raise(sent);
		}

		/// <summary>
		/// Adds operatives to the empire's (a negative adjustment takes them away, down to none).
		/// </summary>
		private Answer DepositOperatives(Dictionary<byte, object> parameters)
		{
			if (!IsNumber(parameters, ParameterCode.CovertOpAdjustment))
			{
				return new Answer(OperationCode.CovertOpDeposit, ResponseCode.Failure, "Name how many operatives to add.");
			}
			Operatives = System.Math.Max(0, Operatives + GetNumber(parameters, ParameterCode.CovertOpAdjustment));
			return new Answer(OperationCode.CovertOpDeposit)
				.Raise(EventCode.OperativeValue, new Dictionary<ParameterCode, object> { { ParameterCode.EmpireId, EmpireId }, { ParameterCode.Variable, Operatives } });
		}

		/// <summary>
		/// Delivers the ships the station's production under way has made so far to its garrison.
		/// </summary>
		private Answer DeliverProduction(Dictionary<byte, object> parameters)
		{
			var stationId = GetNumber(parameters, ParameterCode.STATION_ID);
			var production = StationIds.Contains(stationId) ? ProductionOf(stationId) : null;
			if (production == null || production.Available <= 0)
			{
				return new Answer(OperationCode.PRODUCTION_DELIVER, ResponseCode.Failure, "No ships of yours are ready to deliver.");
			}
			return Deliver(new Answer(OperationCode.PRODUCTION_DELIVER), stationId, production.Available);
		}

		/// <summary>
		/// Gives the station's garrison ships of its production under way; a production all
		/// delivered is complete, and the next one starts.
		/// </summary>
		private Answer Deliver(Answer answer, int stationId, int count)
		{
			var production = ProductionOf(stationId);
			production.IncreaseDeliveredAmount(count);
			GarrisonOf(stationId)[production.UnitType] = DockedAt(stationId, production.UnitType) + count;
			answer.Raise(EventCode.UnitProductionPartiallyDelivered, new Dictionary<ParameterCode, object> { { ParameterCode.StationId, stationId }, { ParameterCode.DeliveredAmount, count } })
				.Raise(EventCode.GarrisonChanged, GarrisonCount(stationId, production.UnitType));
			if (production.AmountRemaining > 0)
			{
				return answer;
			}
			_productionQueue.Remove(production);
			answer.Raise(EventCode.UnitProductionComplete, new Dictionary<ParameterCode, object> { { ParameterCode.StationId, stationId } });
			return ProductionOf(stationId) != null ? answer.Raise(StartProduction(stationId)) : answer;
		}

		/// <summary>
		/// Takes the productions at the queue's slots out of the station's queue, which gets back
		/// the library's refund of each; when the one under way goes, the next starts.
		/// </summary>
		private Answer CancelProductions(Dictionary<byte, object> parameters)
		{
			var slots = Get<int[]>(parameters, ParameterCode.SLOT_INDEX);
			var stationId = GetNumber(parameters, ParameterCode.STATION_ID);
			var queue = _productionQueue.Where(queued => queued.StationId == stationId).ToList();
			if (!StationIds.Contains(stationId) || slots == null || slots.Length == 0 || slots.Any(slot => slot < 0 || slot >= queue.Count))
			{
				return new Answer(OperationCode.PRODUCTION_CANCEL, ResponseCode.Failure, "Name productions queued at a station of yours.");
			}
			var cancelled = slots.Distinct().Select(slot => queue[slot]).ToList();
			_productionQueue.RemoveAll(cancelled.Contains);
			SetResources(stationId, cancelled.Aggregate(ResourcesOf(stationId), (resources, production) => resources + production.Refund));
			var answer = new Answer(OperationCode.PRODUCTION_CANCEL)
				.Raise(EventCode.UnitProductionCancelled, new Dictionary<ParameterCode, object> { { ParameterCode.StationId, stationId }, { ParameterCode.Productions, slots } })
				.Raise(new StationResourcesUpdatedResponse { StationId = stationId, Resources = ResourcesOf(stationId) });
			return slots.Contains(0) && ProductionOf(stationId) != null ? answer.Raise(StartProduction(stationId)) : answer;
		}

		/// <summary>
		/// Spends a builder card of the player's on the station's construction under way, which it
		/// finishes, as a rush does; a card of another kind, or one the player does not hold, is
		/// refused.
		/// </summary>
		private Answer AssignBuilder(Dictionary<byte, object> parameters)
		{
			var card = CardHandler.GetCardWithId(GetNumber(parameters, ParameterCode.CardId));
			var stationId = GetNumber(parameters, ParameterCode.StationId);
			if (!StationIds.Contains(stationId) || QueueOf(stationId).Count == 0)
			{
				return new Answer(OperationCode.AssignBuilderToActiveConstruction, ResponseCode.Failure, "Nothing is being built.");
			}
			if (card == null || !Cards.OwnsCard(card.ID) || card.Category != CardCategory.Builder)
			{
				return new Answer(OperationCode.AssignBuilderToActiveConstruction, ResponseCode.Failure, "The player has no such builder card.");
			}
			Cards.RemoveCard(card.ID);
			return FinishConstruction(new Answer(OperationCode.AssignBuilderToActiveConstruction), stationId)
				.Raise(EventCode.REMOVE_CARDS, new Dictionary<ParameterCode, object> { { ParameterCode.CARD_ID, new[] { card.ID } } });
		}

		/// <summary>
		/// A build movement has landed: on a hex with no structure its fleets build a station of
		/// the player's (BuildStation), or an outpost of the blueprints' kind for the station they
		/// set out from (BuildOutpost), which the player's clients hear of; then they come back as
		/// the mover's Return says.
		/// </summary>
		private void Build(Answer due, MovementEvent movement)
		{
			var outpost = movement.Mover as BuildOutpost;
			if (!(movement.Mover is BuildStation) && outpost == null)
			{
				return;
			}
			var builtOn = StationAt(movement.To) >= 0 || _foreignStations.Values.Any(station => station.Position == movement.To)
				|| _tradePosts.Values.Concat(_outposts.Values).Any(post => post.Position == movement.To);
			var from = StationAt(movement.From);
			if (!builtOn && outpost == null)
			{
				due.Raise(NewStationOn(movement.To));
			}
			else if (!builtOn && from >= 0)
			{
				var id = _nextTradePostId++;
				(outpost.Blueprints == OutpostType.TradePost ? _tradePosts : _outposts).Add(id, new KeptTradePost { StationId = from, Position = movement.To, Type = outpost.Blueprints });
				var built = NewOutpost(id);
				if (built != null)
				{
					due.Raise(new OutpostsAddedResponse { Outposts = new[] { built } });
				}
				else
				{
					// Blueprints of no kind the library builds: nothing stands there.
					_outposts.Remove(id);
				}
			}
			var back = movement.Mover.Return();
			if (back != null)
			{
				due.Raise(StartMovement(back));
			}
		}

		/// <summary>
		/// Builds the player a station on the hex; the answer's event tells the client.
		/// </summary>
		private StationsAddedResponse NewStationOn(HexIndex position)
		{
			var id = AddStation(position, PlayerName + "'s Station " + _nextStationId, DynamicResource.None);
			return new StationsAddedResponse { Stations = new[] { NewStation(id) } };
		}

		/// <summary>
		/// The outpost with the id as the client gets it: a trade post, or the library's outpost
		/// class of its kind (null for a kind no class is).
		/// </summary>
		private Outpost NewOutpost(int id)
		{
			if (_tradePosts.ContainsKey(id))
			{
				return NewTradePost(id);
			}
			var kept = _outposts[id];
			var station = NewStation(kept.StationId);
			var built = typeof(Outpost).Assembly.GetTypes()
				.Where(type => type.IsSubclassOf(typeof(Outpost)) && !type.IsAbstract && type.GetConstructor(new[] { typeof(Station), typeof(HexIndex), typeof(int) }) != null)
				.Select(type => (Outpost)Activator.CreateInstance(type, station, kept.Position, 1))
				.FirstOrDefault(made => made.OPType == kept.Type);
			if (built != null)
			{
				built.Id = id;
			}
			return built;
		}

		private static bool IsPosition(Dictionary<byte, object> parameters, ParameterCode code)
		{
			object value;
			return parameters.TryGetValue((byte)code, out value) && value is HexIndex;
		}
	}
}
