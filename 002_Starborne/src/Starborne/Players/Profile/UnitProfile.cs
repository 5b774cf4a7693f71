/*
 * Keeps statistics for one UnitType on top of EntityProfile, adding counts of fleets assembled and
 * disbanded. Update merges only from another UnitProfile of the same Type; it runs the base merge,
 * then keeps the larger of each fleet count.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;

namespace Starborne.Players.Profile
{
	/// ------------------------------
	///// Units(Building and Research) Stats
	/// ------------------------------
	public class UnitProfile : EntityProfile
	{
		[BsonElement("_t")]
		public UnitType Type { get; set; }

		[BsonElement("fa")]
		[BsonIgnoreIfDefault]
		public short FleetsAssembled { get; set; }

		[BsonElement("fd")]
		[BsonIgnoreIfDefault]
		public short FleetsDisbanded { get; set; }


		/// <summary>
		/// A non-positive n is ignored, so Updated is set only when a count actually grows.
		/// </summary>
		public void AddFleetsAssembled(int n = 1) { if (n > 0) { FleetsAssembled += (short)n; Updated = true; } }
		public void AddFleetsDisbanded(int n = 1) { if (n > 0) { FleetsDisbanded += (short)n; Updated = true; } }


		public override void Update(EntityProfile other)
		{
			var cast = other as UnitProfile;
			if (cast != null && cast.Type == Type)
			{
				base.Update(other);

				if (FleetsAssembled < cast.FleetsAssembled) FleetsAssembled = cast.FleetsAssembled;
				if (FleetsDisbanded < cast.FleetsDisbanded) FleetsDisbanded = cast.FleetsDisbanded;
			}
		}
	}
}
