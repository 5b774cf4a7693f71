/*
 * Base counters for operations that are started, completed or canceled. The Add methods ignore a
 * non-positive n and set Updated, and HasUpdates returns that flag and clears it. Update is
 * virtual so subclasses such as MovementProfile can check their own type before merging. It raises
 * each counter to other's value when that is larger and never lowers one.
 */
using MongoDB.Bson.Serialization.Attributes;

// ReSharper disable ConditionIsAlwaysTrueOrFalse
namespace Starborne.Players.Profile
{
	/// ------------------------------
	///// Capped operation Stats
	/// ------------------------------
	public class OperationProfile
	{
		[BsonIgnore]
		public bool Updated;


		[BsonElement("s")]
		[BsonIgnoreIfDefault]
		public int Started { get; set; }
		[BsonElement("c")]
		[BsonIgnoreIfDefault]
		public int Completed { get; set; }
		[BsonElement("x")]
		[BsonIgnoreIfDefault]
		public int Canceled { get; set; }

		public void AddStarted(int n = 1) { if (n > 0) { Started += n; Updated = true; } }
		public void AddCompleted(int n = 1) { if (n > 0) { Completed += n; Updated = true; } }
		public void AddCanceled(int n = 1) { if (n > 0) { Canceled += n; Updated = true; } }

		public virtual void Update(OperationProfile other)
		{
			if (other != null)
			{
				if (Started < other.Started) Started = other.Started;
				if (Completed < other.Completed) Completed = other.Completed;
				if (Canceled < other.Canceled) Canceled = other.Canceled;
			}
		}

		public bool HasUpdates()
		{
			var b = Updated;
			Updated = false;
			return b;
		}
	}
}
