/*
 * Completed movement that also records a game event's type and difficulty.
 */
namespace Starborne.Achievements.Actions {
	using Prosper.GameEvents;

	public abstract class AGameEventCompletedAction : MovementCompleted {
		public GameEventType	Type		{ get; set; }
		public int				Difficulty	{ get; set; }
	}
}
