namespace Starborne.Achievements.Actions {
	using Prosper;

	/// <summary>
	/// Amount is the number of units finished in this batch.
	/// </summary>
	public class UnitProductionCompleted : AUnitAction, IUnitsProducedAction {
		/// <summary>
		/// Amount of units completed.
		/// </summary>
		public int Amount { get; set; }
	}
}
