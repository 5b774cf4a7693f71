/*
 * Builds the client-facing summary of an alliance from its entity: leader, name, description,
 * optional message of the day, member count and rank. Fields are stored under short BSON element
 * names.
 */
using System.Linq;

using Prosper.Entities.Alliances;

using Starborne.Commons.ClientObjects.Rankings;

using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.ClientObjects.Alliances
{
	[System.Serializable]
	public class AllianceInfo : AObject
	{
		/// <summary>
		/// Gets or sets the id.
		/// </summary>
		/// <value>The id.</value>
		[BsonElement("id")]
		public int Id { get; set; }

		[BsonElement("ldr")]
		public PlayerMinimumInfo Leader { get; set; }

		[BsonElement("an")]
		public string AllianceName { get; set; }

		[BsonElement("ad")]
		public string AllianceDescription { get; set; }

		[BsonElement("mtd")]
		public string Motd { get; set; }

		/// <summary>
		/// A public field rather than a property. It is still mapped to the "mc" element.
		/// </summary>
		[BsonElement("mc")]
		public int MemberCount;

		[BsonElement("ri")]
		public RankInfo RankInfo { get; set; }


		/// <summary>
		/// The alliance must have a leader, because the leader's Id and Name are read directly.
		/// When includeMotd is false, Motd stays null.
		/// </summary>
		public AllianceInfo(Alliance alliance, int currentRank, int totalRanks, bool includeMotd)
		{
			Id = alliance.Id;
			var leader = alliance.GetLeaderPlayer();
			Leader = new PlayerMinimumInfo()
			{
				Id = leader.Id,
				Name = leader.Name
			};
			AllianceName = alliance.Name;
			AllianceDescription = alliance.LongDescription;
			if (includeMotd)
			{
				Motd = alliance.MessageOfTheDay;
			}
			// Count() enumerates Members once, when the object is built. Later changes to the
			// membership are not reflected.
			MemberCount = alliance.Members.Count();
			RankInfo = new RankInfo()
			{
				Rank = currentRank,
				TotalRanks = totalRanks
			};
		}


	}

	public class PlayerMinimumInfo
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
