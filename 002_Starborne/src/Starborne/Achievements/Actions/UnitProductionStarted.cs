namespace Starborne.Achievements.Actions {
	using Prosper;

	/// <summary>
	/// Cost is per unit, not for the whole batch.
	/// </summary>
	public class UnitProductionStarted : APlayerAction {
		/// <summary>
		/// Cost per unit.
		/// </summary>
		public DynamicResource Cost { get; set; }
	}
}
