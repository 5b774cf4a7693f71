namespace Starborne.Achievements.Actions {
	using Prosper;

	/// <summary>
	/// Refunded is per unit, not for the whole batch.
	/// </summary>
	public class UnitsCancelledAction : AUnitAction {
		/// <summary>
		/// Amount refunded per unit.
		/// </summary>
		public DynamicResource Refunded { get; set; }
	}
}
