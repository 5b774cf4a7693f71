using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using MongoDB.Bson;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.GameEvents;
using Prosper.Managers;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Networking;

namespace Prosper.Handlers
{
	/// <summary>
	/// Keeps the game events the client knows of (missions, fleet events, star missions) in step
	/// with the server's events, and raises a static event for every change. It is the
	/// GameEventManager's handler.
	/// </summary>
	public class GameEventHandler : Starborne.Client.Handlers.AClientHandler<GameEvent>, IGameEventHandler
	{
		/// <summary>
		/// Set while an updated copy replaces a kept one, so that no removal or addition is raised.
		/// </summary>
		private bool _replacing;

		/// <summary>
		/// Resolved through ClientServices on every access.
		/// </summary>
		public static GameEventHandler Instance => ClientServices.Get<GameEventHandler>();

		public static event Action<GameEvent> GameEventAdded;
		public static event Action<GameEvent> GameEventRemoved;
		public static event Action<GameEvent> GameEventUpdated;
		/// <summary>
		/// Raised for an event that left because it was completed.
		/// </summary>
		public static event Action<GameEvent> GameEventCompleted;
		/// <summary>
		/// Raised with the event's id, the card and the state the event was in once the card was
		/// on it; a card that completes the event leaves it Complete and gone.
		/// </summary>
		public static event Action<ObjectId, int, GameEventState> GameEventCardWasAssigned;

		protected override void OnInitialized()
		{
			AddListener(EventCode.FleetEventAdded, OnGameEventAdded);
			AddListener(EventCode.MissionDiscovered, OnGameEventAdded);
			AddListener(EventCode.StarMissionStarted, OnGameEventAdded);
			AddListener(EventCode.FleetEventUpdated, OnGameEventUpdated);
			AddListener(EventCode.MissionUpdated, OnGameEventUpdated);
			AddListener(EventCode.FleetEventRemoved, OnGameEventRemoved);
			AddListener(EventCode.MissionRemoved, OnGameEventRemoved);
			AddListener(EventCode.StarMissionExpired, OnGameEventRemoved);
			AddListener(OperationCode.AssignCardToFleetEvent, OnAssignCardResponse);
		}

		protected override void OnCleared()
		{
			RemoveListener(EventCode.FleetEventAdded, OnGameEventAdded);
			RemoveListener(EventCode.MissionDiscovered, OnGameEventAdded);
			RemoveListener(EventCode.StarMissionStarted, OnGameEventAdded);
			RemoveListener(EventCode.FleetEventUpdated, OnGameEventUpdated);
			RemoveListener(EventCode.MissionUpdated, OnGameEventUpdated);
			RemoveListener(EventCode.FleetEventRemoved, OnGameEventRemoved);
			RemoveListener(EventCode.MissionRemoved, OnGameEventRemoved);
			RemoveListener(EventCode.StarMissionExpired, OnGameEventRemoved);
			RemoveListener(OperationCode.AssignCardToFleetEvent, OnAssignCardResponse);
		}

		/// <summary>
		/// Only sends the request; GameEventCardWasAssigned is raised when the answer arrives.
		/// </summary>
		public void AssignCard(FleetEvent fleetEvent, Card card)
		{
			NetworkRelay.SendOperation(OperationCode.AssignCardToFleetEvent,
				new ParameterPair(ParameterCode.EventId, fleetEvent.Id),
				new ParameterPair(ParameterCode.CardId, card.ID));
		}

		#region IGameEventHandler

		public IEnumerable<GameEvent> GetAllGameEvents() => GetAll();

		public IEnumerable<Mission> GetAllMissions() => GetAll().OfType<Mission>();

		public IEnumerable<FleetEvent> GetAllFleetEvents() => GetAll().OfType<FleetEvent>();

		/// <summary>
		/// The fleet events the player owns.
		/// </summary>
		public IEnumerable<FleetEvent> GetAllFleetEvents(Player player) => GetAllFleetEvents().Where(e => e.PlayerId == player.Id);

		public IEnumerable<StarMission> GetAllStarMissions() => GetAll().OfType<StarMission>();

		/// <summary>
		/// Star missions belong to no player: every one the client knows of is the player's to take.
		/// </summary>
		public IEnumerable<StarMission> GetAllStarMissions(Player player) => GetAllStarMissions();

		public GameEvent GetAt(HexIndex pos) => GetAt<GameEvent>(pos);

		public GameEvent GetAt(HexIndex pos, Player player) => GetAt<GameEvent>(pos, player);

		public T GetAt<T>(HexIndex pos) where T : GameEvent
		{
			return GetAll().OfType<T>().FirstOrDefault(e => e.Position == pos);
		}

		/// <summary>
		/// The first event on the hex that the player may complete.
		/// </summary>
		public T GetAt<T>(HexIndex pos, Player player) where T : GameEvent
		{
			return GetAll().OfType<T>().FirstOrDefault(e => e.Position == pos && IsAllowedToComplete(player, e));
		}

		public FleetEvent GetFleetEventAt(HexIndex pos) => GetAt<FleetEvent>(pos);

		public FleetEvent GetFleetEventAt(HexIndex pos, Player player) => GetAt<FleetEvent>(pos, player);

		public Mission GetMissionAt(HexIndex pos) => GetAt<Mission>(pos);

		public Mission GetMissionAt(HexIndex pos, Player player) => GetAt<Mission>(pos, player);

		public StarMission GetStarMissionAt(HexIndex pos) => GetAt<StarMission>(pos);

		public StarMission GetStarMissionAt(HexIndex pos, Player player) => GetAt<StarMission>(pos, player);

		/// <summary>
		/// A fleet event only by its owner; any other event by anyone.
		/// </summary>
		public bool IsAllowedToComplete(Player player, GameEvent gameEvent)
		{
			var fleetEvent = gameEvent as FleetEvent;
			return fleetEvent == null || (player != null && fleetEvent.PlayerId == player.Id);
		}

		public void Dispose()
		{
			Clear();
		}

		#endregion

		protected override void TriggerItemsAdded(GameEvent[] items)
		{
			if (_replacing)
				return;
			foreach (var gameEvent in items.Where(e => e != null))
				GameEventAdded?.Invoke(gameEvent);
		}

		protected override void TriggerItemsRemoved(GameEvent[] items)
		{
			if (_replacing)
				return;
			foreach (var gameEvent in items)
				GameEventRemoved?.Invoke(gameEvent);
		}

		#region Events

		private static GameEvent[] ReadEvents(EventData data)
		{
			var value = data.Parameters.Get(ParameterCode.Event);
			var events = value as GameEvent[] ?? (value is GameEvent ? new[] { (GameEvent)value } : null);
			if (events == null) throw new ArgumentException("Can't read game events; events are null");
			return events;
		}

		private void OnGameEventAdded(EventData data)
		{
			Add(ReadEvents(data));
		}

		/// <summary>
		/// The updated copies replace the ones kept; listeners hear GameEventUpdated (an event not
		/// kept yet is also added).
		/// </summary>
		private void OnGameEventUpdated(EventData data)
		{
			foreach (var gameEvent in ReadEvents(data))
			{
				_replacing = Has(gameEvent.Id);
				try
				{
					Add(gameEvent);
				}
				finally
				{
					_replacing = false;
				}
				GameEventUpdated?.Invoke(gameEvent);
			}
		}

		/// <summary>
		/// A removed event whose state is Complete also raises GameEventCompleted.
		/// </summary>
		private void OnGameEventRemoved(EventData data)
		{
			var ids = data.Parameters.Get<ObjectId[]>(ParameterCode.EventId);
			if (ids == null) throw new ArgumentException("Can't remove game events; ids are null");

			var removed = ids.Where(Has).Select(GetById).ToArray();
			Remove(removed.Select(e => e.Id).ToArray());
			foreach (var gameEvent in removed.Where(e => e.GetState() == GameEventState.Complete))
				GameEventCompleted?.Invoke(gameEvent);
		}

		private void OnAssignCardResponse(OperationResponse response)
		{
			// Responses that are not OK are ignored without any local change.
			if (response.ReturnCode != (int)ReturnCode.OK)
				return;

			var eventId = (ObjectId)response.Parameters.Get(ParameterCode.EventId);
			var cardId = (int)response.Parameters.Get(ParameterCode.CardId);
			var state = (GameEventState)response.Parameters.Get(ParameterCode.GameEventState);
			GameEventCardWasAssigned?.Invoke(eventId, cardId, state);
		}

		#endregion
	}
}
