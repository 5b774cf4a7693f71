/*
 * Update bundle that records a trade post starting a mission. Apply finds the TradePost by id
 * through OutpostManager and sets its LastMission to the stored send time.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Outposts;
using Prosper.Managers;

namespace Prosper.ClientObjects.UpdateBundles
{
    public class TradeStarted : AObject, IUpdateBundle
    {
        /// <summary>
        /// These properties are private but still mapped through BsonElement, so only the
        /// constructor or the serializer sets them.
        /// </summary>
        [BsonElement("_oId")]
        private int OutpostId { get; set; }
        [BsonElement("_sent")]
        private DateTime Sent { get; set; }

        public TradeStarted() {}

        public TradeStarted(int oId, DateTime sent)
        {
            OutpostId = oId;
            Sent = sent;
        }

        public void Apply()
        {
            OutpostManager.WithId<TradePost>(OutpostId).LastMission = Sent;
        }
    }
}
