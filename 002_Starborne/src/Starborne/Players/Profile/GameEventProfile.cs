/*
 * Counts completed events in five level slots, 0 through 4, and Completed and GetCompleted sum
 * them. An out-of-range level is ignored when written and reads as 0. Update merges slot by slot
 * and keeps the larger count, and HasUpdates reads and clears the flag that EventCompleted sets.
 */
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;

// ReSharper disable ConditionIsAlwaysTrueOrFalse
namespace Starborne.Players.Profile
{
	/// ------------------------------
	///// Uncapped Game Event(Fleet, Encounter, and Missions) Stats
	/// ------------------------------
	public class GameEventProfile
	{
		[BsonIgnore]
		public bool Updated;

		/// <summary>
		/// Derived from the slots and not stored, so {1,0,2,0,0} gives 3.
		/// </summary>
		[BsonIgnore]
		public int Completed { get { return CompletedByLevel.Sum(); } }
		[BsonElement("c")] public int[] CompletedByLevel { get; private set; }

		public GameEventProfile()
		{
			CompletedByLevel = new int[5];
		}

		public void EventCompleted(int level)
		{
			if (level < 0 || level > 4) return;
			CompletedByLevel[level]++;
			Updated = true;
		}

		public int GetCompleted()
		{
			return CompletedByLevel.Sum();
		}

		public int GetCompleted(int level)
		{
			if (level < 0 || level > 4) return 0;
			return CompletedByLevel[level];
		}

		public virtual void Update(GameEventProfile other)
		{
			if (other != null && other.CompletedByLevel != null)
			{
				for (var i = 0; i < 5; i++)
				{
					if (CompletedByLevel[i] < other.CompletedByLevel[i]) CompletedByLevel[i] = other.CompletedByLevel[i];
				}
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
