/*
 * Queries game events. A caller can get all events or all of one kind, optionally limited to a
 * player, or get the event at a hex, either generically or per kind. The handler also checks
 * whether a player may complete a given event, and it has a Dispose call.
 */
using System.Collections.Generic;
using Prosper.GameEvents;
using Starborne.Commons.Managers.Handlers;
using Starborne.Players;

namespace Prosper.Managers
{
	public interface IGameEventHandler
	{
		#region General Methods

		IEnumerable<GameEvent> GetAllGameEvents();
		IEnumerable<Mission> GetAllMissions();
		IEnumerable<FleetEvent> GetAllFleetEvents();
		IEnumerable<FleetEvent> GetAllFleetEvents(Player player);
		IEnumerable<StarMission> GetAllStarMissions();
		IEnumerable<StarMission> GetAllStarMissions(Player player);

		GameEvent GetAt(HexIndex pos);
		GameEvent GetAt(HexIndex pos, Player player);
		/// <summary>
		/// T is constrained to GameEvent, so a caller names the subtype it expects instead of
		/// casting the result of GetAt.
		/// </summary>
		T GetAt<T>(HexIndex pos) where T : GameEvent;
		T GetAt<T>(HexIndex pos, Player player) where T : GameEvent;

		FleetEvent GetFleetEventAt(HexIndex pos);
		FleetEvent GetFleetEventAt(HexIndex pos, Player player);

		Mission GetMissionAt(HexIndex pos);
		Mission GetMissionAt(HexIndex pos, Player player);

		StarMission GetStarMissionAt(HexIndex pos);
		StarMission GetStarMissionAt(HexIndex pos, Player player);

		bool IsAllowedToComplete(Player player, GameEvent gameEvent);

		#endregion

		void Dispose();
	}
}
