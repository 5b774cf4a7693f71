namespace Starborne.Achievements.Actions {
	using Prosper;

	/// <summary>
	/// Shared base for movement actions: where the move goes and what kind it is.
	/// </summary>
	public abstract class AMovementAction : APlayerAction, IMovementAction {
		/// <summary>
		/// ID of the cell to move to.
		/// </summary>
		public HexIndex Destination { get; set; }

		/// <summary>
		/// Type of movement, <see cref="T:Starborne.Commons.Events.MovementType"/>.
		/// </summary>
		public Commons.Events.MovementType MovementType { get; set; }
	}

	public class MovementCompleted : AMovementAction, IMovementCompletedAction {}
	public class MovementCanceled : AMovementAction, IMovementCanceledAction {}
	public class MovementStarted : AMovementAction, IMovementStartedAction {}
}
