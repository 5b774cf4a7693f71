/*
 * Mirrors server-side fleets on the client: each server event updates a fleet in the base store,
 * and a matching static event fires after the change. Next to the store, a hex-to-ids index is
 * kept up to date in the add and remove hooks and around each move, so GetFleetsAt reads one list
 * instead of scanning every fleet. Request methods only send operations; local state changes when
 * the answering event or response arrives. Listeners are added in OnInitialized and removed in
 * OnCleared, which also empties the index, so the two must be paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Entities.Empires;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Networking;

namespace Starborne.Client.Handlers
{
	/// <summary>
	/// Keeps the fleets the client knows of, with a lookup by hex, in step with the server's fleet
	/// events, and raises a static event for every change. It is the FleetManager's handler.
	/// </summary>
	public class FleetHandler : AClientHandler<Fleet, int>, IFleetHandler
	{
		/// <summary>
		/// The ids of the fleets on each hex.
		/// </summary>
		private readonly Dictionary<HexIndex, List<int>> _fleetLocationReference = new Dictionary<HexIndex, List<int>>();

		/// <summary>
		/// Resolved through ClientServices on every access.
		/// </summary>
		public static FleetHandler Instance => ClientServices.Get<FleetHandler>();

		/// <summary>
		/// Every static event here is raised after the local fleet and the index have been updated,
		/// so handlers read the new state.
		/// </summary>
		public static event Action<Fleet[]> FleetsAdded;
		public static event Action<Fleet[]> FleetsRemoved;
		public static event Action<Fleet> FleetPositionChanged;
		/// <summary>
		/// Raised with the hex a fleet has just left.
		/// </summary>
		public static event Action<HexIndex> FleetLeftPosition;
		public static event Action<Fleet> FleetSizeChanged;
		/// <summary>
		/// Raised with the fleet and the station that supplied it before.
		/// </summary>
		public static event Action<Fleet, Station> FleetSupplierSet;
		public static event Action<Fleet> FleetRenamed;
		public static event Action<Fleet> FleetCardAdded;
		public static event Action<Fleet> FleetCardRemoved;

		protected override void OnInitialized()
		{
			AddListener(EventCode.FleetsAdded, OnFleetsAdded);
			AddListener(EventCode.FleetsRemoved, OnFleetsRemoved);
			AddListener(EventCode.FleetPositionChanged, OnFleetPositionChanged);
			AddListener(EventCode.FleetUnitsChanged, OnFleetUnitsChanged);
			AddListener(EventCode.FleetSupplierChanged, OnFleetSupplierChanged);
			AddListener(EventCode.FleetCardAdded, OnFleetCardAdded);
			AddListener(EventCode.FleetCardRemoved, OnFleetCardRemoved);
			// The rename result comes back as an operation response rather than an event, so it is
			// registered under the operation code.
			AddListener(OperationCode.RenameFleet, OnRenameFleetResponse);
		}

		protected override void OnCleared()
		{
			RemoveListener(EventCode.FleetsAdded, OnFleetsAdded);
			RemoveListener(EventCode.FleetsRemoved, OnFleetsRemoved);
			RemoveListener(EventCode.FleetPositionChanged, OnFleetPositionChanged);
			RemoveListener(EventCode.FleetUnitsChanged, OnFleetUnitsChanged);
			RemoveListener(EventCode.FleetSupplierChanged, OnFleetSupplierChanged);
			RemoveListener(EventCode.FleetCardAdded, OnFleetCardAdded);
			RemoveListener(EventCode.FleetCardRemoved, OnFleetCardRemoved);
			RemoveListener(OperationCode.RenameFleet, OnRenameFleetResponse);

			// Without this, the index would keep ids from before the clear, and GetFleetsAt would
			// go on looking them up.
			_fleetLocationReference.Clear();
		}

		#region IFleetHandler

		public Fleet WithId(int id) => GetById(id);

		/// <summary>
		/// An empty sequence for a hex with no fleet.
		/// </summary>
		public IEnumerable<Fleet> GetFleetsAt(HexIndex pos)
		{
			List<int> ids;
			// Each id is looked up again through GetById and the result is copied into an array,
			// so callers get a snapshot that later moves do not change.
			return _fleetLocationReference.TryGetValue(pos, out ids)
				? ids.Select(GetById).ToArray()
				: new Fleet[0];
		}

		public IEnumerable<Fleet> GetFleetsOwnedBy(Player owner)
		{
			// Deferred query over GetAll; the filter runs again each time the result is
			// enumerated.
			return GetAll().Where(fleet => fleet.OwnerId == owner.Id);
		}

		public IEnumerable<Fleet> GetFor(Empire empire)
		{
			return GetAll().Where(fleet => fleet.Empire == empire);
		}

		/// <summary>
		/// The fleets the station supplies.
		/// </summary>
		public IEnumerable<Fleet> GetFor(Station station)
		{
			return GetAll().Where(fleet => fleet.StationId == station.Id);
		}

		#endregion

		#region Requests

		/// <summary>
		/// Only sends the request; the fleet's name changes when the response arrives.
		/// </summary>
		public void RenameFleet(int fleetId, string name)
		{
			NetworkRelay.SendOperation(OperationCode.RenameFleet,
				new ParameterPair(ParameterCode.FleetId, fleetId),
				new ParameterPair(ParameterCode.FleetName, name));
		}

		/// <summary>
		/// Only sends the request; the card is attached when FleetCardAdded arrives.
		/// </summary>
		public void AssignCard(Fleet fleet, Card card, int slotIndex)
		{
			NetworkRelay.SendOperation(OperationCode.AssignCardToFleet,
				new ParameterPair(ParameterCode.FleetId, fleet.Id),
				new ParameterPair(ParameterCode.CardId, card.ID),
				new ParameterPair(ParameterCode.SlotIndex, slotIndex));
		}

		/// <summary>
		/// Only sends the request; the card is removed when FleetCardRemoved arrives.
		/// </summary>
		public void RemoveCard(Fleet fleet, AttachedCard card)
		{
			// Both checks throw before anything is sent, so a null argument never produces a
			// request.
			if (fleet == null) throw new ArgumentException("Can't remove a card from fleet; fleet is null");
			if (card == null) throw new ArgumentException("Can't remove card from fleet; card is null");

			// The card is identified to the server only by its slot index, card.Index, and not by
			// its card id.
			NetworkRelay.SendOperation(OperationCode.RemoveCardFromFleet,
				new ParameterPair(ParameterCode.FleetId, fleet.Id),
				new ParameterPair(ParameterCode.SlotIndex, card.Index));
		}

		#endregion

		#region Item Management

		protected override void TriggerItemsAdded(Fleet[] fleets)
		{
			// Null entries are skipped for the index but are still passed on to FleetsAdded
			// listeners in the array.
			foreach (var fleet in fleets.Where(fleet => fleet != null))
			{
				AddToLocation(fleet);
			}
			FleetsAdded?.Invoke(fleets);
		}

		protected override void TriggerItemsRemoved(Fleet[] fleets)
		{
			// Each fleet is removed from the index under its current Position, the key it was
			// filed under.
			foreach (var fleet in fleets)
			{
				RemoveFromLocation(fleet);
			}
			FleetsRemoved?.Invoke(fleets);
		}

		private void AddToLocation(Fleet fleet)
		{
			List<int> ids;
			// A hex's list is created on first use; an id is appended even if already present, so
			// adding the same fleet twice files it twice.
			if (!_fleetLocationReference.TryGetValue(fleet.Position, out ids))
			{
				ids = new List<int>();
				_fleetLocationReference.Add(fleet.Position, ids);
			}
			ids.Add(fleet.Id);
		}

		private void RemoveFromLocation(Fleet fleet)
		{
			List<int> ids;
			if (_fleetLocationReference.TryGetValue(fleet.Position, out ids))
			{
				// List.Remove drops only the first matching id. An emptied list is deleted, so no
				// empty hexes remain and GetFleetsAt falls back to an empty array.
				ids.Remove(fleet.Id);
				if (ids.Count == 0)
				{
					_fleetLocationReference.Remove(fleet.Position);
				}
			}
		}

		private Fleet GetFleet(EventData data)
		{
			// The parameter is unboxed straight to int, so a value of another type throws
			// InvalidCastException.
			var fleetId = (int)data.Parameters.Get(ParameterCode.FleetId);
			var fleet = GetById(fleetId);
			// An unknown id throws instead of returning null, so every handler below can use the
			// fleet directly.
			if (fleet == null) throw new ArgumentException(string.Format("Can't update fleet {0}; fleet is unknown", fleetId));
			return fleet;
		}

		#endregion

		#region Events

		private void OnFleetsAdded(EventData data)
		{
			var fleets = data.Parameters.Get<Fleet[]>(ParameterCode.Fleets);
			if (fleets == null) throw new ArgumentException("Can't add fleets; fleets are null");
			Add(fleets);
		}

		private void OnFleetsRemoved(EventData data)
		{
			var fleetIds = data.Parameters.Get<int[]>(ParameterCode.Fleets);
			if (fleetIds == null) throw new ArgumentException("Can't remove fleets; fleet ids are null");
			// Ids the client does not hold are filtered out with Has, so unknown fleets are
			// skipped silently. Example: ids [3, 7] with only 7 known removes just 7.
			Remove(fleetIds.Where(Has).ToArray());
		}

		private void OnFleetPositionChanged(EventData data)
		{
			var fleet = GetFleet(data);
			var position = data.Parameters.Get<HexIndex>(ParameterCode.Position);
			// The old position is read before SetPosition because the event below reports the hex
			// that was left.
			var oldPosition = fleet.Position;

			// Removal must precede the move, since RemoveFromLocation looks under fleet.Position.
			// Example: fleet 5 moving from hex A to hex B is dropped from A's list (A deleted if
			// emptied), then appended to B's.
			RemoveFromLocation(fleet);
			fleet.SetPosition(position);
			AddToLocation(fleet);

			// Both events fire after the index update, so a listener calling GetFleetsAt on the
			// old hex no longer sees this fleet.
			FleetLeftPosition?.Invoke(oldPosition);
			FleetPositionChanged?.Invoke(fleet);
		}

		private void OnFleetUnitsChanged(EventData data)
		{
			var fleet = GetFleet(data);
			fleet.SetCount((int)data.Parameters.Get(ParameterCode.UnitCount));
			FleetSizeChanged?.Invoke(fleet);
		}

		private void OnFleetSupplierChanged(EventData data)
		{
			var fleet = GetFleet(data);
			// The previous supplier is saved before SetSupplier so that FleetSupplierSet can
			// report both.
			var oldSupplier = fleet.Station;
			var station = StationManager.WithId((int)data.Parameters.Get(ParameterCode.StationId));
			// An unknown station id throws before the fleet is touched, leaving the old supplier
			// in place.
			if (station == null) throw new ArgumentException("Can't set fleet supplier; station is null");

			fleet.SetSupplier(station);
			FleetSupplierSet?.Invoke(fleet, oldSupplier);
		}

		private void OnFleetCardAdded(EventData data)
		{
			var fleet = GetFleet(data);
			var card = data.Parameters.Get<AttachedCard>(ParameterCode.CardReference);
			if (card == null) throw new ArgumentException("Can't add fleet card; card is null");

			// The card goes into the slot given by card.Index, the same index that RemoveCard
			// later sends back.
			fleet.Cards.AddCard(card.Card, card.Index);
			FleetCardAdded?.Invoke(fleet);
		}

		private void OnFleetCardRemoved(EventData data)
		{
			var fleet = GetFleet(data);
			// Only a slot index arrives, so the card is removed by slot.
			fleet.Cards.RemoveCard((int)data.Parameters.Get(ParameterCode.SlotIndex));
			FleetCardRemoved?.Invoke(fleet);
		}

		private void OnRenameFleetResponse(OperationResponse response)
		{
			// Responses that are not OK are ignored without any local change.
			if (response.ReturnCode != (int)ReturnCode.OK)
				return;

			var fleet = GetById((int)response.Parameters.Get(ParameterCode.FleetId));
			var name = response.Parameters.Get(ParameterCode.FleetName) as string;
			// After an OK response, a missing fleet or name throws and nothing is renamed.
			if (fleet == null) throw new ArgumentException("Can't rename fleet; fleet is null");
			if (name == null) throw new ArgumentException("Can't rename fleet; new name is null");

			fleet.SetName(name);
			FleetRenamed?.Invoke(fleet);
		}

		#endregion
	}
}
