namespace Starborne.Achievements.Actions {
	using System.Collections.Generic;
	using MongoDB.Bson.Serialization.Attributes;
	using Prosper;

	/// <summary>
	/// Short stored field names ("c", "pr", "r") keep the saved records small.
	/// </summary>
	public class RewardRecieved : APlayerAction {
		/// <summary>
		/// Unique IDs of the cards granted.
		/// </summary>
		[BsonElement("c")] public IEnumerable<int> Cards { get; set; }

		/// <summary>
		/// Amount of prestige gained.
		/// </summary>
		[BsonElement("pr")] public int PrestigeReward { get; set; }

		/// <summary>
		/// Resources granted.
		/// </summary>
		[BsonElement("r")] public DynamicResource Resources { get; set; }
	}
}
