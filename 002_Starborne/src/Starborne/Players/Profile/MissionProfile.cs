/*
 * Adds a Discovered counter to the event counters; Update merges only when other is a
 * MissionProfile, then keeps the larger per-level completions and the larger Discovered value.
 */
using MongoDB.Bson.Serialization.Attributes;

// ReSharper disable ConditionIsAlwaysTrueOrFalse
namespace Starborne.Players.Profile
{
	public class MissionProfile : GameEventProfile
	{
		[BsonElement("d")]
		[BsonIgnoreIfDefault]
		public int Discovered { get; set; }

		public void AddDiscovered(int n = 1) { if (n > 0) { Discovered += n; Updated = true; } }

		public override void Update(GameEventProfile other)
		{
			var cast = other as MissionProfile;
			if (cast != null)
			{
				base.Update(other);

				if (Discovered < cast.Discovered) Discovered = cast.Discovered;
			}
		}

	}
}
