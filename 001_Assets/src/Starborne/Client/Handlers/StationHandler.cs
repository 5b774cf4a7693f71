/*
 * Keeps the client's copy of all stations in step with the server and relays the player's station
 * actions to it. Server responses and events arrive through listeners registered in OnInitialized;
 * each one updates a station and then raises one of the static events below. Besides the base
 * collection, two indexes are kept: hex position to station id, and empire id to station list.
 * AddStations fills both before calling Add, and the Remove override clears them after
 * base.Remove. Changes reported by the outpost, fleet, claim, card and building sources trigger
 * stat recalculations, each followed by StationStatsUpdated.
 */
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.ClientObjects.Requests;
using Prosper.Client.Handlers;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces;
using Prosper.GamePieces.Structures;
using Starborne.Client.Assets.Code;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons.ClientObjects.Requests;
using Starborne.Commons.Events;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses.Stations;
using Starborne.Shared.Commons.Entities.Events;
using Starborne.Shared.Commons.Responses.Stations;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prosper.Client;
using Starborne.Commons.Entities.Caches.Claimed;

namespace Starborne.Client.Handlers
{
	public class StationHandler : AClientHandler<Station, int>, IStationHandler
	{
		/// <summary>
		/// Both are dereferenced in OnInitialized and OnCleared, so they must be non-null before
		/// either runs.
		/// </summary>
		protected OutpostHandler OutpostHandler;
		protected ClaimHandler ClaimHandler;

		/// <summary>
		/// One station id per hex. A later station added at the same hex overwrites the earlier id.
		/// At resolves the id through GetById.
		/// </summary>
		private Dictionary<HexIndex, int> _stationLocationReference = new Dictionary<HexIndex, int>();
		/// <summary>
		/// Lists are appended to by AddOrUpdateByEmpire and shrunk by RemoveFromEmpire. An empire
		/// whose stations are all removed keeps an empty list. GetRuledBy hands out this stored
		/// list, so callers see later changes to it.
		/// </summary>
		private Dictionary<int, List<Station>> _stationEmpireReference = new Dictionary<int, List<Station>>();

		/// <summary>
		/// Shared by every instance. AssignCard and RemoveCard log to it before the request is
		/// sent, so the log entry exists even if the server rejects the request.
		/// </summary>
		private static UnityAnalyticsIntegration _analytics = new UnityAnalyticsIntegration();

		public StationHandler(OutpostHandler outpostHandler, ClaimHandler claimHandler)
		{
			OutpostHandler = outpostHandler;
			ClaimHandler = claimHandler;
		}

		public static StationHandler Instance => ClientServices.Get<StationHandler>();

		/// <summary>
		/// These events are static, so subscribers stay attached independently of any handler
		/// instance. This class subscribes to StationCardAdded, StationCardRemoved and
		/// StationBuildingsUpdated itself to drive stat recalculation.
		/// </summary>
		public static event Action<Station[]> StationsAdded;
		public static event Action<Station[]> StationsRemoved;
		public static event Action<Station> StationRenamed;
		public static event Action<Station> StationLevelUpdated;
		public static event Action<Station[]> StationsDestroyed;
		public static event Action<Station> StationSupplyChanged;
		public static event Action<Station> StationGarrisonChanged;
		public static event Action<Station> StationSettingsUpdated;
		public static event Action<Station[]> StationInfluenceChanged;
        public static event Action<Station, Station> StationCapitalChanged;
        public static event Action<Station[]> StationResourcesUpdated;
		public static event Action<Station[]> StationResourceProductionUpdated;
		public static event Action<Station[]> StationResourceCapacityUpdated;
		public static event Action<Station[]> StationStatsUpdated;
		public static event Action<Station> StationConstructionQueueModified;
		public static event Action<Station, ConstructionRequest> StationBuildingQueueItemAdded;
		public static event Action<Station, ConstructionRequest> StationBuildingQueueItemRemoved;
		public static event Action<Station, ConstructionRequest> StationBuildingQueueItemStarted;
		public static event Action<Station, ConstructionRequest> StationBuildingQueueItemCancelled;
		public static event Action<Station, ConstructionRequest> StationBuildingQueueItemCompleted;
		public static event Action<Station> StationBuildingQueueItemRushed;
		public static event Action<Station> StationBuildingsUpdated;
		public static event Action<Station, IDictionary<int, int>> StationBuildingLevelsUpdated;

		public static event Action<Station, UnitProductionRequest> UnitProductionAdded;
		public static event Action<Station, UnitProductionRequest> UnitProductionStarted;
		public static event Action<Station, UnitProductionRequest> UnitProductionCancelled;
		public static event Action<Station, UnitProductionRequest, int> UnitProductionDelivered;
		public static event Action<Station, UnitProductionRequest> UnitProductionComplete;

		public static event Action<Station, AttachedCard> StationCardAdded;
		public static event Action<Station, AttachedCard> StationCardRemoved;
        public static event Action<Station, ClaimedCache> StationCacheReceived;

        /// <summary>
        /// Each registration here has a matching removal in OnCleared. A new listener must be added
        /// to both, or re-initialising would leave it attached twice.
        /// </summary>
        protected override void OnInitialized()
		{
			// Station
			AddListener(OperationCode.UpdateStationSettings, OnUpdateSettingsResponse);

			AddListener<StationsAddedResponse>(OnStationsAdded);
			AddListener(EventCode.StationRenamed, OnStationRenamed);
			AddListener<StationsRemovedResponse>(OnStationsRemoved);

			AddListener<StationLevelUpdatedResponse>(OnStationUpgraded);
			AddListener<StationResourcesUpdatedResponse>(OnStationResourcesUpdated);

			AddListener<ConstructionRequestAddedResponse>(OnConstructionRequestAdded);
			AddListener<ConstructionRequestRemovedResponse>(OnConstructionRequestRemoved);

			AddListener<BuildingEventAddedResponse>(OnBuildingEventAdded);
			AddListener<BuildingEventUpdatedResponse>(OnBuildingEventUpdated);
			AddListener<BuildingEventRemovedResponse>(OnBuildingEventRemoved);
			AddListener(OperationCode.RushConstruction, OnRushConstructionResponse);

			AddListener<StationBuildingsUpdatedResponse>(OnBuildingLevelsUpdated);
			AddListener(EventCode.GarrisonChanged, OnGarrisonChanged);

			AddListener(EventCode.UnitProductionsAdded, OnUnitProductionsAdded);
			AddListener<UnitProductionStartedResponse>(OnUnitProductionStarted);
			AddListener(EventCode.UnitProductionPartiallyDelivered, OnUnitProductionPartiallyDelivered);
			AddListener(EventCode.UnitProductionCancelled, OnUnitProductionCancelled);
			AddListener(EventCode.UnitProductionComplete, OnUnitProductionComplete);

            AddListener<StationCardAssignedResponse>(OnStationCardAdded);
            AddListener<StationCardRemovedResponse>(OnStationCardRemoved);

			OutpostHandler.OutpostsAdded += OnOutpostsChanged;
			OutpostHandler.OutpostsRemoved += OnOutpostsChanged;
			OutpostHandler.OutpostStateChanged += OnOutpostStateChanged;
			OutpostHandler.OutpostLevelChanged += OnOutpostChanged;
			// Self-subscriptions: raising these events runs the stat recalculation inside the
			// event invocation, alongside external subscribers.
			StationCardRemoved += OnStationCardChanged;
			StationCardAdded += OnStationCardChanged;
			StationBuildingsUpdated += OnStationBuildingChanged;
			ClaimHandler.ClaimProviderChanged += OnClaimProvidersChanged;
			// FleetHandler is used through its static events, unlike the injected OutpostHandler
			// and ClaimHandler.
			FleetHandler.FleetsAdded += OnFleetsChanged;
			FleetHandler.FleetsRemoved += OnFleetsChanged;
			FleetHandler.FleetSizeChanged += OnFleetChanged;
			FleetHandler.FleetPositionChanged += OnFleetChanged;
			FleetHandler.FleetSupplierSet += OnFleetSupplierChanged;
		}

		/// <summary>
		/// Unsubscribes in the same grouping as OnInitialized, then empties both indexes so that a
		/// later initialisation starts with no stale positions or empire lists.
		/// </summary>
		protected override void OnCleared()
		{
			// Station
			RemoveListener(OperationCode.UpdateStationSettings, OnUpdateSettingsResponse);

			RemoveListener<StationsAddedResponse>(OnStationsAdded);
			RemoveListener(EventCode.StationRenamed, OnStationRenamed);
			RemoveListener<StationsRemovedResponse>(OnStationsRemoved);

			RemoveListener<StationLevelUpdatedResponse>(OnStationUpgraded);
			RemoveListener<StationResourcesUpdatedResponse>(OnStationResourcesUpdated);

			RemoveListener<ConstructionRequestAddedResponse>(OnConstructionRequestAdded);
			RemoveListener<ConstructionRequestRemovedResponse>(OnConstructionRequestRemoved);

			RemoveListener<BuildingEventAddedResponse>(OnBuildingEventAdded);
			RemoveListener<BuildingEventUpdatedResponse>(OnBuildingEventUpdated);
			RemoveListener<BuildingEventRemovedResponse>(OnBuildingEventRemoved);
			RemoveListener(OperationCode.RushConstruction, OnRushConstructionResponse);

			RemoveListener<StationBuildingsUpdatedResponse>(OnBuildingLevelsUpdated);
			RemoveListener(EventCode.GarrisonChanged, OnGarrisonChanged);

			RemoveListener(EventCode.UnitProductionsAdded, OnUnitProductionsAdded);
			RemoveListener<UnitProductionStartedResponse>(OnUnitProductionStarted);
			RemoveListener(EventCode.UnitProductionPartiallyDelivered, OnUnitProductionPartiallyDelivered);
			RemoveListener(EventCode.UnitProductionCancelled, OnUnitProductionCancelled);
			RemoveListener(EventCode.UnitProductionComplete, OnUnitProductionComplete);

			RemoveListener<StationCardAssignedResponse>(OnStationCardAdded);
			RemoveListener<StationCardRemovedResponse>(OnStationCardRemoved);

			OutpostHandler.OutpostsAdded -= OnOutpostsChanged;
			OutpostHandler.OutpostsRemoved -= OnOutpostsChanged;
			OutpostHandler.OutpostStateChanged -= OnOutpostStateChanged;
			OutpostHandler.OutpostLevelChanged -= OnOutpostChanged;
			StationCardRemoved -= OnStationCardChanged;
			StationCardAdded -= OnStationCardChanged;
			StationBuildingsUpdated -= OnStationBuildingChanged;
			ClaimHandler.ClaimProviderChanged -= OnClaimProvidersChanged;
			FleetHandler.FleetsAdded -= OnFleetsChanged;
			FleetHandler.FleetsRemoved -= OnFleetsChanged;
			FleetHandler.FleetSizeChanged -= OnFleetChanged;
			FleetHandler.FleetPositionChanged -= OnFleetChanged;
			FleetHandler.FleetSupplierSet -= OnFleetSupplierChanged;

			_stationEmpireReference.Clear();
			_stationLocationReference.Clear();
		}

		public Station GetStation(int id) => GetById(id);

		public IEnumerable<Station> GetStations() => GetAll();

		public IEnumerable<Station> GetRuledBy(int empireId)
		{
			// Unknown empires yield an empty array rather than null, so callers can enumerate the
			// result without a check.
			return _stationEmpireReference.ContainsKey(empireId) == false ? new Station[0] : _stationEmpireReference[empireId];
		}

		/// <summary>
		/// OrderByDescending on a bool puts true first, so the capital leads and the rest follow in
		/// ascending id order. Example: stations 9, 2 and 5, with 5 the capital, come out as 5, 2,
		/// 9.
		/// </summary>
		public IOrderedEnumerable<Station> GetRuledByInOrder(int empireId)
		{
			return GetRuledBy(empireId)
				.OrderByDescending(s => s.IsCapital)
				.ThenBy(s => s.Id);
		}

		/// <summary>
		/// Returns null when no station is indexed at the hex. Otherwise it returns whatever
		/// GetById gives for the stored id.
		/// </summary>
		public Station At(HexIndex position)
		{
			if (_stationLocationReference.ContainsKey(position) == false) return null;
			var station = GetById(_stationLocationReference[position]);
			return station;
		}

		/// <summary>
		/// Only sends the request; the local name changes when the StationRenamed event reaches
		/// OnStationRenamed. A null station throws when station.Id is read.
		/// </summary>
		public static void RenameStation(Station station, String newName)
		{
			NetworkRelay.SendOperation(OperationCode.RenameStation,
				new ParameterPair(ParameterCode.StationId, station.Id),
				new ParameterPair(ParameterCode.Name, newName));
		}

		/// <summary>
		/// Sends the request only; no local station state is touched here.
		/// </summary>
		public static void ChangeCapital(Station station)
		{
			NetworkRelay.SendOperation(OperationCode.ChangeCapital,
				new ParameterPair(ParameterCode.StationId, station.Id));
		}

		/// <summary>
		/// The outcome comes back as a StationCardAssignedResponse, which OnStationCardAdded
		/// applies to the slot given by the response.
		/// </summary>
		public static void AssignCard(Station station, Card card, Int32 slotIndex)
		{
			_analytics.CardAttached(card);

			NetworkRelay.SendOperation(OperationCode.AssignStationCard,
				new ParameterPair(ParameterCode.StationId, station.Id),
				new ParameterPair(ParameterCode.CardId, card.ID),
				new ParameterPair(ParameterCode.SlotIndex, slotIndex));
		}

		/// <summary>
		/// Only the station id and card id are sent, not the request's slot. The server is left to
		/// pick the active construction from the station.
		/// </summary>
		public static void AssignBuilderToActiveConstruction(ConstructionRequest request, Card card)
		{
			Station station = request.Station;

			NetworkRelay.SendOperation(OperationCode.AssignBuilderToActiveConstruction,
				new ParameterPair(ParameterCode.StationId, station.Id),
				new ParameterPair(ParameterCode.CardId, card.ID));
		}

		/// <summary>
		/// The server is told only the slot index, not the card. OnStationCardRemoved later checks
		/// that the slot still holds the same card id before clearing it locally.
		/// </summary>
		public void RemoveCard(Station station, AttachedCard card)
		{
			if (station == null) throw new ArgumentException("Can't remove a card from station; station is null");
			if (card == null) throw new ArgumentException("Can't remove card from station; card is null");

			_analytics.CardRemoved(card.Card);

			NetworkRelay.SendOperation(OperationCode.RemoveStationCard,
				new ParameterPair(ParameterCode.StationId, station.Id),
				new ParameterPair(ParameterCode.SlotIndex, card.Index));
		}

		/// <summary>
		/// Purely local: no request is sent. The fleet's count is added to the garrison entry for
		/// the fleet's unit type. The fleet object itself is not changed or removed here.
		/// </summary>
		public void MoveToGarrison(Station station, Fleet fleet)
		{
			var unitType = fleet.Type;
			var fleetCount = fleet.Count;
			var garrison = station.Garrison.GetUnit(unitType);
			garrison.Add(fleetCount);
			StationGarrisonChanged?.Invoke(station);
		}

		/// <summary>
		/// Non-OK responses fall through and are ignored. The station is looked up through
		/// StationManager.WithId rather than GetById. Settings are applied and announced first;
		/// production is then recalculated, since settings can alter it, and
		/// StationResourceProductionUpdated fires only if a production value moved.
		/// </summary>
		private void OnUpdateSettingsResponse(OperationResponse response)
		{
			if (response.ReturnCode == (int)ReturnCode.OK)
			{
				var id = (int)response.Parameters.Get(ParameterCode.StationId);
				var station = StationManager.WithId(id);
				if (station == null) throw new ArgumentException("Can't update station settings; station is null");

				// Get updated settings
				var updatedSettings = (StationSettings)response.Parameters.Get(ParameterCode.StationSettings);
				if (updatedSettings == null) throw new ArgumentException("Can't update station settings; settings are null");
				station.UpdateSettings(updatedSettings);
				StationSettingsUpdated?.Invoke(station);
				UpdateResourceProduction(station);
				return;
			}
		}

		/// <summary>
		/// Only raises StationBuildingQueueItemRushed; no queue, event or resource data is changed
		/// in this handler.
		/// </summary>
		private void OnRushConstructionResponse(OperationResponse response)
		{
			if (response.ReturnCode == (int)ReturnCode.OK)
			{
				var id = (int)response.Parameters.Get(ParameterCode.StationId);
				var station = GetById(id);
				StationBuildingQueueItemRushed?.Invoke(station);
				return;
			}
		}

		/// <summary>
		/// The id is unboxed directly and throws InvalidCastException if the parameter is not a
		/// boxed int. The name is read with "as", so a non-string value becomes null and is
		/// rejected below.
		/// </summary>
		private void OnStationRenamed(EventData data)
		{
			var stationId = (int)data.Parameters.Get(ParameterCode.StationId);
			var name = data.Parameters.Get(ParameterCode.Name) as String;

			var station = GetById(stationId);
			if (station == null) throw new ArgumentException("Can't rename station; station is null");
			if (name == null) throw new ArgumentException("Can't rename station; new name is null");

			station.SetName(name);
			StationRenamed?.Invoke(station);
		}

		protected void OnStationsAdded(StationsAddedResponse response)
		{
			var stations = response.Stations;
			AddStations(stations);
		}

		/// <summary>
		/// The whole array is validated before anything changes, so a null entry leaves both
		/// indexes untouched. This calls Station.UpdateInfluence directly rather than the handler's
		/// UpdateInfluence, so no StationInfluenceChanged is raised for new stations. An empty
		/// array passes through unchanged.
		/// </summary>
		public void AddStations(params Station[] stations)
		{
			if (stations == null) throw new ArgumentException("Can't add Station(s); Station array is null");
			if (stations.Any(x => x == null)) throw new ArgumentException("Can't add Station(s); Station array contains a null entry");

			AddOrUpdateAtLocation(stations);
			AddOrUpdateByEmpire(stations);

			// Update now that we have click functionality for claims
			stations.ToList().ForEach(station => station.UpdateInfluence());
			Add(stations);
		}

		/// <summary>
		/// Whichever branch runs, the indexer write leaves the newest id at the position. Example:
		/// adding station 4 and then station 7 at the same hex makes At return station 7.
		/// </summary>
		private void AddOrUpdateAtLocation(params Station[] stations)
		{
			foreach (var station in stations)
			{
				if (_stationLocationReference.ContainsKey(station.Position) == false)
					_stationLocationReference.Add(station.Position, station.Id);

				_stationLocationReference[station.Position] = station.Id;
			}
		}

		/// <summary>
		/// Removes by position without comparing the stored id. Removing a station also drops the
		/// entry for whichever station currently holds that hex.
		/// </summary>
		private void RemoveAtLocation(params Station[] stations)
		{
			foreach (var station in stations)
			{
				_stationLocationReference.Remove(station.Position);
			}
		}

		/// <summary>
		/// Stations are grouped by EmpireId. An empire not yet indexed gets its group as a new
		/// list. An existing list receives only stations it does not already Contain. Example: the
		/// list holds [A]; adding A and B for that empire leaves [A, B].
		/// </summary>
		private void AddOrUpdateByEmpire(params Station[] stations)
		{
			var empireStations = stations.GroupBy(s => s.EmpireId);
			foreach (var grouping in empireStations)
			{
				if (!_stationEmpireReference.ContainsKey(grouping.Key))
				{
					_stationEmpireReference.Add(grouping.Key, grouping.ToList());
					continue;
				}

				// Add to the list that exists already "unless they're already in the list"
				_stationEmpireReference[grouping.Key].AddRange(grouping.Where(s => _stationEmpireReference[grouping.Key].Contains(s) == false));
			}
		}

		/// <summary>
		/// Empires with no list are skipped. List.Remove drops the first matching entry and does
		/// nothing if the station is absent.
		/// </summary>
		private void RemoveFromEmpire(params Station[] stations)
		{
			foreach (var station in stations)
			{
				if (!_stationEmpireReference.ContainsKey(station.EmpireId))
					continue;

				_stationEmpireReference[station.EmpireId].Remove(station);
			}
		}

		/// <summary>
		/// Every id is resolved before any removal, so a single unknown id throws and nothing is
		/// removed. StationsDestroyed is raised before Remove, while the stations are still in the
		/// collection and indexes. Example: {3: true, 8: false} raises StationsDestroyed with
		/// station 3, then removes both 3 and 8.
		/// </summary>
		private void OnStationsRemoved(StationsRemovedResponse response)
		{
			var stationIds = response.StationIdsWithExplosionProperty.Keys;
			if (stationIds == null) throw new ArgumentException("Can't remove Station(s); Station IDs are null");

			var stations = stationIds.Select(s => GetById(s)).ToArray();
			if (stations.Any(x => x == null)) throw new ArgumentException("Can't remove Station(s); Station array has a null entry");

			var destroyedStations = stations.Where(x => response.StationIdsWithExplosionProperty[x.Id]).ToArray();
			if (destroyedStations.Any()) StationsDestroyed?.Invoke(destroyedStations);

			Remove(stations);
		}

		private void OnStationUpgraded(StationLevelUpdatedResponse response)
		{
			var stationId = response.StationId;
			var level = response.Level;

			var station = GetById(stationId);
			if (station == null) throw new ArgumentException("Can't upgrade station; station is null");

			station.SetLevel(level);
			StationLevelUpdated?.Invoke(station);
		}

		#region Resources

		/// <summary>
		/// Replaces the station's resources with the server's values. The event always carries a
		/// one-element array.
		/// </summary>
		public void OnStationResourcesUpdated(StationResourcesUpdatedResponse response)
		{
			int stationId = response.StationId;
			Station station = GetById(stationId);
			if (station == null) throw new ArgumentException("Can't update Station resources; Station not found");

			DynamicResource resources = response.Resources;
			station.ResourceHandler.SetResources(resources);

			StationResourcesUpdated?.Invoke(new[] { station });
		}
		#endregion

		#region Stats

		#region Influence

		/// <summary>
		/// Influence is snapshotted before recalculation and compared exactly afterwards. Only
		/// stations whose value moved are reported, and no event fires if none did. Example: A
		/// stays at 10 and B goes from 5 to 7, so the event carries [B]. ToDictionary throws on a
		/// repeated station, so the array must hold each station once.
		/// </summary>
		protected virtual void UpdateInfluence(params Station[] stations)
		{
			var influenceBeforeUpdateByStation = stations.ToDictionary(x => x, x => x.Influence);
			stations.ToList().ForEach(station => station.UpdateInfluence());
			Station[] changedStations = stations.Where(x => x.Influence != influenceBeforeUpdateByStation[x]).ToArray();
			if (!changedStations.Any()) return;

			StationInfluenceChanged?.Invoke(changedStations);
		}
		#endregion

		#region Resources

		/// <summary>
		/// Unlike influence and production, both events fire for every passed station without any
		/// change check.
		/// </summary>
		protected virtual void UpdateResourceCap(params Station[] stations)
		{
			stations.ToList().ForEach(station => station.UpdateResourceCap());

			StationResourceCapacityUpdated?.Invoke(stations);
			StationResourcesUpdated?.Invoke(stations);
		}

		/// <summary>
		/// Same snapshot-and-compare pattern as UpdateInfluence, but over four production
		/// components. Example: metals go from 100 to 120 with the others unchanged, so the station
		/// is reported; a station with all four unchanged is not.
		/// </summary>
		protected virtual void UpdateResourceProduction(params Station[] stations)
		{
			var productionByStationBefore = stations.ToDictionary(x => x, x => x.Production);
			stations.ToList().ForEach(station => station.UpdateResourceProduction());
			Station[] changedStations = stations.Where(x => x.Production.Metals != productionByStationBefore[x].Metals
			                                                || x.Production.Gases != productionByStationBefore[x].Gases
			                                                || x.Production.Crystals != productionByStationBefore[x].Crystals
			                                                || x.Production.Deuterium != productionByStationBefore[x].Deuterium).ToArray();
			if (!changedStations.Any()) return;

			StationResourceProductionUpdated?.Invoke(changedStations);
		}
		#endregion
		#endregion

		#region Building Events

        #region Construction

        #region Events

        /// <summary>
        /// Request only; the queue entry appears locally when the ConstructionRequestAddedResponse
        /// arrives.
        /// </summary>
        public void StartConstruction(Station station, Int32 buildingTypeId, ConstructionType type)
		{
			if (station == null) throw new ArgumentException("Could not request new construction; Supplied station is null");

			// Request to add event
			NetworkRelay.SendOperation(OperationCode.StartStationConstruction,
				new ParameterPair(ParameterCode.StationId, station.Id),
				new ParameterPair(ParameterCode.ConstructionType, type),
				new ParameterPair(ParameterCode.BuildingTypeId, buildingTypeId)
			);
		}

		/// <summary>
		/// The server is told the queue slot. The local removal in OnConstructionRequestRemoved
		/// instead matches the entry by DateRequested.
		/// </summary>
		public void CancelConstruction(ConstructionRequest construction)
		{
			if (construction == null) throw new ArgumentException("Could not request cancellation of construction; Construction is null");

			// Request to remove event
			NetworkRelay.SendOperation(OperationCode.StopStationConstruction,
				new ParameterPair(ParameterCode.StationId, construction.StationId),
				new ParameterPair(ParameterCode.QueueIndex, construction.SlotIndex)
			);
		}

		/// <summary>
		/// CanBeCompleted is checked locally and throws before anything is sent. The request
		/// carries only the station id.
		/// </summary>
		public void RushConstruction(ConstructionRequest construction)
		{
			if (construction == null) throw new ArgumentException("Could not rush construction; Construction is null");
			if (construction.CanBeCompleted() == false) throw new ArgumentException("Could not rush construction; Construction can not be rushed yet");

			NetworkRelay.SendOperation(OperationCode.RushConstruction,
				new ParameterPair(ParameterCode.StationId, construction.StationId)
			);
		}

		/// <summary>
		/// The station comes from the request object itself rather than an id lookup. The specific
		/// Added event fires before the general queue-modified event.
		/// </summary>
		private void OnConstructionRequestAdded(ConstructionRequestAddedResponse data)
		{
			ConstructionRequest request = data.ConstructionRequest;
			if (request == null) throw new ArgumentException("Can't add construction event; package is null");

			Station station = request.Station;
			station.BuildingHandler.AddConstruction(request);
			StationBuildingQueueItemAdded?.Invoke(station, request);
			StationConstructionQueueModified?.Invoke(station);
		}

		/// <summary>
		/// The queue entry is found by DateRequested because the response carries a separate
		/// request object. SingleOrDefault throws if two queued entries share that timestamp; a
		/// missing entry is silently ignored. A removal raises both Removed and Cancelled, then the
		/// queue-modified event.
		/// </summary>
		private void OnConstructionRequestRemoved(ConstructionRequestRemovedResponse data)
		{
			ConstructionRequest construction = data.ConstructionRequest;
			if (construction == null) throw new ArgumentException("Can't add construction event; package is null");

			Station station = construction.Station;
			ConstructionRequest updatedRequest = station.BuildingHandler.ConstructionQueue.SingleOrDefault(x => x.DateRequested == construction.DateRequested);
			if (updatedRequest != null)
			{
				station.BuildingHandler.RemoveConstruction(updatedRequest);
				StationBuildingQueueItemRemoved?.Invoke(station, updatedRequest);
				StationBuildingQueueItemCancelled?.Invoke(station, updatedRequest);
				StationConstructionQueueModified?.Invoke(station);
			}
		}

		/// <summary>
		/// CurrentConstruction is read after the new event is assigned, so the Started event
		/// reports the construction as the handler sees it under the new event.
		/// </summary>
		private void OnBuildingEventAdded(BuildingEventAddedResponse response)
		{
			BuildingEvent ev = response.BuildingEvent;
			Station station = ev.Station;
			if (station == null) throw new ArgumentException("Can't add Building Event; Station not found");

			station.BuildingHandler.Event = ev;

			StationBuildingQueueItemStarted?.Invoke(station, station.BuildingHandler.CurrentConstruction);
			StationConstructionQueueModified?.Invoke(station);
		}

		private void OnBuildingEventUpdated(BuildingEventUpdatedResponse response)
		{
			BuildingEvent ev = response.BuildingEvent;
			Station station = ev.Station;
			if (station == null) throw new ArgumentException("Can't update Building Event; Station not found");

			station.BuildingHandler.Event = ev;
			StationConstructionQueueModified?.Invoke(station);
		}

		/// <summary>
		/// Only clears the active event; no queue entry is removed here.
		/// </summary>
		private void OnBuildingEventRemoved(BuildingEventRemovedResponse response)
		{
			BuildingEvent ev = response.BuildingEvent;
			Station station = ev.Station;
			if (station == null) throw new ArgumentException("Can't remove Building Event; Station not found");

			station.BuildingHandler.Event = null;
			StationConstructionQueueModified?.Invoke(station);
		}

		/// <summary>
		/// The queue head at index 0 is taken as the finished construction, whatever the event
		/// data.
		/// </summary>
		private void OnConstructionEventCompleted(EventData data)
		{
			var stationId = (Int32)data.Parameters.Get(ParameterCode.StationId);

			var station = GetById(stationId);
			if (station == null) throw new ArgumentException("Can't complete construction event; Station not found");

			ConstructionRequest completedConstruction = station.BuildingHandler.RemoveConstruction(0); //First wins, always!
			StationBuildingQueueItemCompleted?.Invoke(station, completedConstruction);
			StationConstructionQueueModified?.Invoke(station);
		}

		#endregion

		/// <summary>
		/// Levels are applied first. StationBuildingsUpdated then runs this class's building-stat
		/// recalculation to completion before StationBuildingLevelsUpdated is raised.
		/// </summary>
		protected void OnBuildingLevelsUpdated(StationBuildingsUpdatedResponse response)
		{
			var station = GetById(response.StationId);
			if (station == null) throw new ArgumentException("Can't set Station Building level; Station not found");

			var buildingLevelsByIds = response.BuildingLevelsById;
			station.BuildingHandler.SetLevel(buildingLevelsByIds);
			StationBuildingsUpdated?.Invoke(station);
			StationBuildingLevelsUpdated?.Invoke(station, buildingLevelsByIds);
		}

		#endregion
		#endregion

		#region UpKeep

		/// <summary>
		/// Changes of 0.01 or less are treated as no change. Example: 5.000 to 5.005 raises
		/// nothing, while 5.00 to 5.02 raises StationSupplyChanged. The event fires once per
		/// changed station, not as one array.
		/// </summary>
		protected virtual void UpdateUpkeep(params Station[] stations)
		{
			foreach (var station in stations)
			{
				var upkeepBefore = station.Upkeep;
				station.UpdateUpkeep();
				var upkeepAfter = station.Upkeep;

				if (Math.Abs(upkeepAfter - upkeepBefore) > 0.01)
					StationSupplyChanged?.Invoke(station);
			}
		}

		#endregion

		#region Unit Productions
		private void OnUnitProductionsAdded(EventData data)
		{
			var stationId = (int)data.Parameters.Get(ParameterCode.StationId);
			var station = GetById(stationId);
			if (station == null) throw new ArgumentException("Can't add unit production event; station not found");

			// Read with "as", so a missing or differently typed parameter is rejected as a null
			// package.
			var production = data.Parameters.Get(ParameterCode.UnitProductionRequest) as UnitProductionRequest;
			if (production == null) throw new ArgumentException("Can't add unit production event; package is null");

			station.Garrison.AddUnitProduction(production);
			UnitProductionAdded?.Invoke(station, production);
		}

		private void OnUnitProductionStarted(UnitProductionStartedResponse response)
		{
			int stationId = response.StationId;
			Station station = GetById(stationId);
			if (station == null) throw new ArgumentException("Can't start unit production event; station not found");

			// The garrison's current production must exist; its start time is replaced with the
			// server's StartTime.
			UnitProductionRequest production = station.Garrison.CurrentUnitProduction;
			production.UpdateTicksStarted(response.StartTime);

			UnitProductionStarted?.Invoke(station, station.Garrison.CurrentUnitProduction);
		}

		private void OnUnitProductionPartiallyDelivered(EventData data)
		{
			var stationId = (int)data.Parameters.Get(ParameterCode.StationId);
			var station = GetById(stationId);
			if (station == null) throw new ArgumentException("Can't receive delivered Units; station not found");

			var deliveredAmount = (int)data.Parameters.Get(ParameterCode.DeliveredAmount);
			UnitProductionRequest productionRequest = station.Garrison.CurrentUnitProduction;
			// The event carries only this delivery's amount, not the running total held by the
			// request.
			productionRequest.IncreaseDeliveredAmount(deliveredAmount);

			UnitProductionDelivered?.Invoke(station, productionRequest, deliveredAmount);
		}

		private void OnUnitProductionCancelled(EventData data)
		{
			var stationId = (int)data.Parameters.Get(ParameterCode.StationId);
			var station = GetById(stationId);
			if (station == null) throw new ArgumentException("Can't cancel construction event; station not found");

			var productionsCancelled = (int[])data.Parameters.Get(ParameterCode.Productions);
			// All values are resolved to production objects before the loop, so the removals
			// inside it cannot change which entries the remaining values select.
			var productions = productionsCancelled.Select(i => station.Garrison.GetUnitProduction(i)).ToList();
			foreach (var unitProduction in productions)
			{
				station.Garrison.RemoveUnitProduction(unitProduction);
				UnitProductionCancelled?.Invoke(station, unitProduction);
			}
		}

		private void OnUnitProductionComplete(EventData data)
		{
			var stationId = (int)data.Parameters.Get(ParameterCode.StationId);
			// Looks the station up through StationManager.WithId rather than GetById.
			var station = StationManager.WithId(stationId);
			if (station == null) throw new ArgumentException("Can't complete unit production event; station is null");

			// Only delete the first in the queue
			UnitProductionRequest production = station.Garrison.RemoveUnitProduction(0);
			UnitProductionComplete?.Invoke(station, production);
		}

		private void OnGarrisonChanged(EventData data)
		{
			var stationId = (int)data.Parameters.Get(ParameterCode.StationId);
			// The unit type is read from the ParameterCode.UnitCount entry and the count from
			// ParameterCode.DeliveredAmount. A type of 0 is rejected below.
			var unitId = (UnitType)data.Parameters.Get(ParameterCode.UnitCount);
			var unitCount = (int)data.Parameters.Get(ParameterCode.DeliveredAmount);

			var station = GetById(stationId);
			if (station == null) throw new ArgumentException("Can't change station garrison; station is null");
			if (unitId == 0) throw new ArgumentException("Can't change station garrison; unit type is unknown");

			// Sets an absolute count, unlike MoveToGarrison, which adds to the existing one.
			station.Garrison.SetUnitCount(unitId, unitCount);
			StationGarrisonChanged?.Invoke(station);
		}

		#endregion

		#region Stations
		protected virtual void OnStationCardAdded(StationCardAssignedResponse response)
        {
			int stationId = response.StationId;
			Station station = GetById(stationId);
			if (station == null) throw new ArgumentException("Can't add station card; station is null");

			AttachedCard card = response.Card;
			if (card == null) throw new ArgumentException("Can't add station card; card is null");

			// The card goes into the slot named by the response's index. Raising StationCardAdded
			// then triggers this class's card-stat recalculation.
			station.Cards.AddCard(card.Card, card.Index);
            StationCardAdded?.Invoke(station, card);
        }

		protected virtual void OnStationCardRemoved(StationCardRemovedResponse response)
        {
	        int stationId = response.StationId;
	        Station station = GetById(stationId);
	        if (station == null) throw new ArgumentException("Can't remove station card; station is null");

	        AttachedCard card = response.Card;
	        if (card == null) throw new ArgumentException("Can't remove station card; card is null");

	        // The local slot must hold a card with the same id as the response. An empty or
	        // mismatched slot throws InvalidOperationException before any state changes.
	        AttachedCard cachedCard = station.Cards.GetCardInSlot(card.Index);
	        if (cachedCard == null) throw new InvalidOperationException("Can't remove station card; slot is already empty");
	        if (cachedCard.CardId != card.CardId) throw new InvalidOperationException("Can't remove station card; card in slot differs from expected card type");

	        station.Cards.RemoveCard(card.Index);
            StationCardRemoved?.Invoke(station, card);
        }
		#endregion

		#region Fleets

		/// <summary>
		/// Wraps a single fleet so it takes the same array path as FleetsAdded and FleetsRemoved.
		/// </summary>
		private void OnFleetChanged(Fleet fleet)
		{
			OnFleetsChanged(fleet);
		}

		private void OnFleetSupplierChanged(Fleet fleet, Station oldSupplier)
		{
			// Building stats are recalculated for both the fleet's current station and the
			// previous supplier.
			UpdateBuildingRelatedStats(fleet.Station, oldSupplier);
		}

		private void OnFleetsChanged(params Fleet[] fleets)
		{
			// Distinct makes a station with several changed fleets recalculate only once.
			var stations = fleets.Select(x => x.Station).Distinct().ToArray();
			UpdateFleetRelatedStats(stations);
		}
		#endregion

		#region Outposts

		private void OnOutpostStateChanged(Outpost outpost, OutpostState stateBefore)
		{
			OnOutpostsChanged(outpost);
		}

		private void OnOutpostChanged(Outpost outpost)
		{
			OnOutpostsChanged(outpost);
		}

		private void OnOutpostsChanged(params Outpost[] outposts)
		{
			// Distinct makes a station owning several changed outposts recalculate only once.
			var stations = outposts.Select(x => x.Station).Distinct().ToArray();
			UpdateOutpostRelatedStats(stations);
		}

		#endregion

		#region ClaimProviders

		private void OnClaimProvidersChanged(IEnumerable<HexIndex> hexesAffected)
		{
			// Each changed hex is widened with GetArea(3), and repeated hexes are dropped. Only
			// hexes present in the location index are kept, and each is resolved to its station
			// through At.
			Station[] stationsAffected = hexesAffected.SelectMany(h => h.GetArea(3)).Distinct().Where(h => _stationLocationReference.ContainsKey(h)).Select(h => At(h)).ToArray();
			UpdateClaimRelatedStats(stationsAffected);
		}

		#endregion

		#region Cards

		private void OnStationCardChanged(Station station, AttachedCard card)
		{
			UpdateCardRelatedStats(station);
		}

		#endregion

		#region Buildings

		private void OnStationBuildingChanged(Station station)
		{
			UpdateBuildingRelatedStats(station);
		}
		#endregion

		#region StatUpdates

		/// <summary>
		/// Runs in this order: influence, capacity, production, upkeep. StationStatsUpdated fires
		/// for all passed stations even if no stat changed.
		/// </summary>
		private void UpdateBuildingRelatedStats(params Station[] stations)
		{
			UpdateInfluence(stations);
			UpdateResourceCap(stations);
			UpdateResourceProduction(stations);
			UpdateUpkeep(stations);

			StationStatsUpdated?.Invoke(stations);
		}

		/// <summary>
		/// Capacity is not recalculated for outpost changes.
		/// </summary>
		private void UpdateOutpostRelatedStats(params Station[] stations)
		{
			UpdateInfluence(stations);
			UpdateResourceProduction(stations);
			UpdateUpkeep(stations);

			StationStatsUpdated?.Invoke(stations);
		}

		/// <summary>
		/// Same stats as the building path, but production runs before capacity.
		/// </summary>
		private void UpdateCardRelatedStats(params Station[] stations)
		{
			UpdateInfluence(stations);
			UpdateResourceProduction(stations);
			UpdateResourceCap(stations);
			UpdateUpkeep(stations);

			StationStatsUpdated?.Invoke(stations);
		}

		/// <summary>
		/// Claim changes affect only production.
		/// </summary>
		private void UpdateClaimRelatedStats(params Station[] stations)
		{
			UpdateResourceProduction(stations);

			StationStatsUpdated?.Invoke(stations);
		}

		/// <summary>
		/// Fleet changes affect only upkeep.
		/// </summary>
		private void UpdateFleetRelatedStats(params Station[] stations)
		{
			UpdateUpkeep(stations);

			StationStatsUpdated?.Invoke(stations);
		}

		#endregion

		/// <summary>
		/// Base removal happens first. The index removals then read Position and EmpireId from the
		/// station objects themselves, so they must be the same objects that were added.
		/// </summary>
		protected override void Remove(params Station[] stations)
		{
			base.Remove(stations);
			RemoveAtLocation(stations);
			RemoveFromEmpire(stations);
		}

		/// <summary>
		/// Raises StationsAdded with exactly the array it receives.
		/// </summary>
		protected override void TriggerItemsAdded(Station[] items)
		{
			StationsAdded?.Invoke(items);
		}

		/// <summary>
		/// Raises StationsRemoved with exactly the array it receives.
		/// </summary>
		protected override void TriggerItemsRemoved(Station[] items)
		{
			StationsRemoved?.Invoke(items);
		}
	}
}
