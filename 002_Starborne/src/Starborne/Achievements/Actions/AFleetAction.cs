/*
 * Fleet actions store a fleet ID and resolve the Fleet lazily through FleetManager.
 */
namespace Starborne.Achievements.Actions {
	using MongoDB.Bson.Serialization.Attributes;
	using Prosper;

	public abstract class AFleetAction : AUnitAction {
		#region Fields
		[BsonElement("_fid")] // force BSON field name to '_fid'
		public int FleetId { get; set; }
		Fleet _fleet;
		#endregion


		#region Properties
		/// <summary>
		/// A null lookup result is not cached, so later reads call WithId again.
		/// </summary>
		public Fleet Fleet => _fleet ?? (_fleet = FleetManager.WithId(FleetId));
		#endregion
	}

	public class FleetAssembled : AFleetAction {}
	public class FleetDisbanded : AFleetAction {}
}
