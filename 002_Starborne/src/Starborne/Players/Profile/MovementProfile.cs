/*
 * Records travel for one MovementType, adding the longest and shortest distances to the started,
 * completed and canceled counts. Profiles merge only when both have the same type.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.Events;

// ReSharper disable ConditionIsAlwaysTrueOrFalse
namespace Starborne.Players.Profile
{
	/// ------------------------------
	///// Travel Stats
	/// ------------------------------
	public class MovementProfile : OperationProfile
	{
		[BsonElement("t")]
		public MovementType Type { get; set; }

		[BsonElement("ld")]
		[BsonIgnoreIfDefault]
		public short LongestDistance { get; set; }
		[BsonElement("sd")]
		[BsonIgnoreIfDefault]
		public short ShortestDistance { get; set; }


		public void SetLongestDistance(int d) { if (d > LongestDistance) { LongestDistance = (short)d; Updated = true; } }
		/// <summary>
		/// A ShortestDistance of 0 means nothing is recorded yet, so the first distance is taken:
		/// starting from 0, a 7 gives 7, and a later 4 gives 4.
		/// </summary>
		public void SetShortedDistance(int d) { if (d < ShortestDistance || ShortestDistance == 0) { ShortestDistance = (short)d; Updated = true; } }


		public override void Update(OperationProfile other)
		{
			var cast = other as MovementProfile;
			if (cast != null && cast.Type == Type)
			{
				base.Update(other);

				if (LongestDistance < cast.LongestDistance) LongestDistance = cast.LongestDistance;
				// A zero here is replaced by other's value; otherwise only a positive, smaller
				// value wins, so an unset 0 in other never overwrites a recorded distance.
				if (ShortestDistance == 0 || (cast.ShortestDistance > 0 && ShortestDistance > cast.ShortestDistance)) ShortestDistance = cast.ShortestDistance;
			}
		}

	}
}
