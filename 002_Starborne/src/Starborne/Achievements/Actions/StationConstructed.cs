namespace Starborne.Achievements.Actions {
	using MongoDB.Bson.Serialization.Attributes;
	using Prosper.Entities.Stations;
	using Prosper.GamePieces.Structures;

	/// <summary>
	/// Station construction completes as a movement; only the station ID and cost are stored.
	/// </summary>
	public class StationBuilt : MovementCompleted {
		[BsonIgnore] Station _station;

		[BsonElement("_sid")] public int StationId { get; set; }

		/// <summary>
		/// Amount of resources spent on construction.
		/// </summary>
		[BsonElement("_cs")] public Prosper.DynamicResource Cost { get; set; }

		/// <summary>
		/// Not stored; looked up by StationId on first access.
		/// </summary>
		[BsonIgnore] public Station Station => _station == null ? _station = StationManager.WithId(StationId) : _station;
	}

	/// <summary>
	/// UpgradeStation reads Station.Level from this action.
	/// </summary>
	public class StationUpgraded : AStationAction {
		/// <summary>
		/// Amount of resources spent on construction.
		/// </summary>
		[BsonElement("_cs")]
		public Prosper.DynamicResource Cost { get; set; }
	}
}
