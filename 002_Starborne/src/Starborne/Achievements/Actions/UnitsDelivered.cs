namespace Starborne.Achievements.Actions {
	using Prosper;

	/// <summary>
	/// Amount is the number of units delivered.
	/// </summary>
	public class UnitsDelivered : AUnitAction, IUnitsProducedAction {
		/// <summary>
		/// Amount of units delivered.
		/// </summary>
		public int Amount { get; set; }
	}
}
