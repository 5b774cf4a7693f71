/*
 * One page of ranking results for clients: the ranking type and category, the current page, the
 * total page count and the entries on that page.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.ClientObjects.Rankings;
using Starborne.Commons.Rankings;

namespace Prosper.ClientObjects.Rankings
{
    public class RankingsPacket : AObject
    {
        [BsonElement("type")]
        public RankingType RankingType { get; set; }
        [BsonElement("category")]
        public RankingCategory RankingCategory { get; set; }
        
        [BsonElement("page")]
        public int Page { get; set; }
        [BsonElement("pagesTotal")]
        public int PagesTotal { get; set; }
        /// <summary>
        /// Entries are typed as the ARanking base type.
        /// </summary>
        [BsonElement("items")]
        public ARanking[] Items { get; set; }
    }
}
