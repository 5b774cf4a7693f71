namespace Starborne.Achievements.Actions {
	public class BuildingUpgraded : AConstructionComplete {
		/// <summary>
		/// Checks if this action was triggered by the completion of a building's construction.
		/// </summary>
		public bool WasConstruction() => Building.Level == 1;
	}
}
