/*
 * Exposes game events, fleet events, missions and star missions on the hex map through one static
 * IGameEventHandler. The public Handler property throws NullReferenceException while no handler is
 * set, but every query method checks the field itself and returns null in that case, so query
 * callers must expect a null result rather than an exception. Overloads taking a Player pass it on
 * to the handler, except GetAllGameEvents, which filters the full list here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper.GameEvents;

namespace Prosper.Managers
{
	public static class GameEventManager
	{
        private static IGameEventHandler _handler;

        public static IGameEventHandler Handler
		{
			get
			{
				if(_handler == null)
					throw new NullReferenceException("GameEventManager: No Handler assigned");
				return _handler;
			}
		}

		public static void AssignHandler(IGameEventHandler handler)
		{
			_handler = handler;
		}

        // Only release the current handler if it is the same one.
        public static void ReleaseHandler(IGameEventHandler handler)
        {
            if (_handler == handler)
				AssignHandler(null);
        }

        /// <summary>
        /// Disposes the current handler but leaves it assigned; does nothing when none is set.
        /// </summary>
        public static void Dispose()
		{
			if(_handler != null)
				_handler.Dispose();
		}

		/// <summary>
		/// Returns null, not an empty sequence, when no handler is assigned; the same holds for
		/// each query below.
		/// </summary>
		public static IEnumerable<GameEvent> GetAllGameEvents() {
			return _handler != null ? _handler.GetAllGameEvents() : null;
		}

		public static IEnumerable<FleetEvent> GetAllFleetEvents() {
			return _handler != null ? _handler.GetAllFleetEvents() : null;
		}

		public static IEnumerable<Mission> GetAllMissions() {
			return _handler != null ? _handler.GetAllMissions() : null;
		}

		public static IEnumerable<StarMission> GetAllStarMissions() {
			return _handler != null ? _handler.GetAllStarMissions() : null;
		}

		/// <summary>
		/// Returns the game events that the given player may complete.
		/// </summary>
		public static IEnumerable<GameEvent> GetAllGameEvents(Player player) {
			// Filtering is lazy: IsAllowedToComplete runs for each event only as the result is
			// enumerated, and the lambda reads _handler at that moment, so it asks whichever
			// handler is assigned then.
			return _handler != null ? _handler.GetAllGameEvents().Where(e => _handler.IsAllowedToComplete(player, e)) : null;
		}

		public static IEnumerable<FleetEvent> GetAllFleetEvents(Player player) {
			return _handler != null ? _handler.GetAllFleetEvents(player) : null;
		}

		public static IEnumerable<StarMission> GetAllStarMissions(Player player) {
			return _handler != null ? _handler.GetAllStarMissions(player) : null;
		}

		public static GameEvent GetAt(HexIndex pos) {
			return _handler != null ? _handler.GetAt(pos) : null;
		}

		public static GameEvent GetAt(HexIndex pos, Player player) {
			return _handler != null ? _handler.GetAt(pos, player) : null;
		}

		/// <summary>
		/// The generic overloads pass T on to the handler and return its result as is; without a
		/// handler they return null like the others.
		/// </summary>
		public static T GetAt<T>(HexIndex pos) where T : GameEvent {
			return _handler != null ? _handler.GetAt<T>(pos) : null;
		}

		public static T GetAt<T>(HexIndex pos, Player player) where T : GameEvent {
			return _handler != null ? _handler.GetAt<T>(pos, player) : null;
		}

		public static FleetEvent GetFleetEventAt(HexIndex pos) {
			return _handler != null ? _handler.GetFleetEventAt(pos) : null;
		}

		public static FleetEvent GetFleetEventAt(HexIndex pos, Player player) {
			return _handler != null ? _handler.GetFleetEventAt(pos, player) : null;
		}

		public static Mission GetMissionAt(HexIndex pos) {
			return _handler != null ? _handler.GetMissionAt(pos) : null;
		}

		public static Mission GetMissionAt(HexIndex pos, Player player) {
			return _handler != null ? _handler.GetMissionAt(pos, player) : null;
		}

		public static StarMission GetStarMissionAt(HexIndex pos) {
			return _handler != null ? _handler.GetStarMissionAt(pos) : null;
		}

		public static StarMission GetStarMissionAt(HexIndex pos, Player player) {
			return _handler != null ? _handler.GetStarMissionAt(pos, player) : null;
		}
    }
}
