/*
 * Completed game-event actions: missions add a MissionType, fleet events add an ID, and star
 * missions add nothing.
 */
namespace Starborne.Achievements.Actions {
	using Newtonsoft.Json;
	using Prosper.GameEvents;

	public class MissionCompleted : AGameEventCompletedAction {
		public MissionType MissionType { get; set; }
	}
	public class StarMissionCompleted : AGameEventCompletedAction {}
	public class FleetEventCompleted : AGameEventCompletedAction {
		public int FleetEventID { get; set; }
	}
}
