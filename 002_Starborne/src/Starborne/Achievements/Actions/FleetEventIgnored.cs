/*
 * Plain player action, not a movement, holding a game event type and difficulty.
 */
namespace Starborne.Achievements.Actions {
	using Prosper.GameEvents;

	public class FleetEventIgnored : APlayerAction {
		public GameEventType Type { get; set; }
		public int Difficulty { get; set; }
	}
}
