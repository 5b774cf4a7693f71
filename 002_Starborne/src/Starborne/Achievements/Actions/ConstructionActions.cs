namespace Starborne.Achievements.Actions {

	using Commons.Events;
	using Prosper;

	/// <summary>
	/// Action that should be triggered when a building's construction is started.
	/// </summary>
	public class ConstructionStartedAction : APlayerAction {
		#region Fields
		/// <summary>
		/// Amount of resources consumed for this project.
		/// </summary>
		public DynamicResource Cost { get; set; }
		#endregion
	}

	/// <summary>
	/// Action that should be triggered when a player cancels a building's construction.
	/// </summary>
	public class ConstructionCanceledAction : APlayerAction {
		#region Fields
		/// <summary>
		/// Amount refunded after cancelling.
		/// </summary>
		public DynamicResource Refunded { get; set; }
		#endregion
	}

	/// <summary>
	/// Unlike the started and canceled actions, this one names a building via its type ID.
	/// </summary>
	public class ConstructionRushed : ABuildingAction {
		/// <summary>
		/// Type of construction unit rushed.
		/// </summary>
		public ConstructionType EventType { get; set; }
	}
}
