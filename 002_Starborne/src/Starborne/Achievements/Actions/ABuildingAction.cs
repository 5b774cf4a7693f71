namespace Starborne.Achievements.Actions {
	using Prosper.GamePieces.Structures.Buildings;

	/// <summary>
	/// The building is looked up once from the station by TypeId and then cached.
	/// </summary>
	public abstract class ABuildingAction : AStationAction {
		/// <summary>
		/// ID of the kind of building.
		/// </summary>
		public int TypeId { get; set; }
		Building _building;


		public Building Building => _building ?? (_building = Station.BuildingHandler.GetBuilding(TypeId));
	}
}
