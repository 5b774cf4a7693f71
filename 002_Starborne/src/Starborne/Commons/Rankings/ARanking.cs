using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Starborne.Commons.ClientObjects.Rankings;

namespace Starborne.Commons.Rankings
{
    /// <summary>
    /// One row of a ranking: the ranked empire or alliance, its place, and its value in each
    /// category.
    /// </summary>
    [BsonKnownTypes(typeof(EmpireRanking))]
    public abstract class ARanking
    {
        /// <summary>
        /// The empire id in empire rankings, the alliance id in alliance rankings.
        /// </summary>
        [BsonElement("id")]
        public int Id { get; set; }

        [BsonElement("rank")]
        public int Rank { get; set; }

        [BsonElement("values"), BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        public Dictionary<RankingCategory, int> ValuesByCategory { get; set; } = new Dictionary<RankingCategory, int>();
    }
}
