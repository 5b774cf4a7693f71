namespace Starborne.Achievements.Actions {
	using Prosper;
	using Prosper.GamePieces.Structures.Buildings;

	/// <summary>
	/// Downgrade action carrying the refunded resources.
	/// </summary>
	public class BuildingDowngraded : AConstructionComplete {
		/// <summary>
		/// Amount refunded after downgrading.
		/// </summary>
		public DynamicResource Refunded { get; set; }
	}
}
