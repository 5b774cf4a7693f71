using MongoDB.Bson.Serialization.Attributes;
using Prosper.Commons.Managers;

namespace Starborne.Commons.ClientObjects.Rankings {
    /// <summary>
    /// Returned as part of the ranking query - player X has rank Y amongst all game participants 
    /// </summary>
    public class RankInfo {
        /// <summary>
        /// Stored under the short element names "pr" and "tr", so renaming the properties does not
        /// change the stored form.
        /// </summary>
        [BsonElement("pr")]
        public int Rank { get; set; }
        [BsonElement("tr")]
        public int TotalRanks { get; set; }
    }
}
