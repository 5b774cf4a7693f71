/*
 * Adds an Ignored count to the event counters; Update accepts only another FleetEventProfile, then
 * keeps the larger per-level completions and the larger Ignored value.
 */
using MongoDB.Bson.Serialization.Attributes;

// ReSharper disable ConditionIsAlwaysTrueOrFalse
namespace Starborne.Players.Profile
{
	public class FleetEventProfile : GameEventProfile
	{
		[BsonElement("i")]
		[BsonIgnoreIfDefault]
		public int Ignored { get; set; }

		public void AddIgnored(int n = 1) { if (n > 0) { Ignored += n; Updated = true; } }

		public override void Update(GameEventProfile other)
		{
			var cast = other as FleetEventProfile;
			if (cast != null)
			{
				base.Update(other);

				if (Ignored < cast.Ignored) Ignored = cast.Ignored;
			}
		}

	}
}
