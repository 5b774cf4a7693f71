/*
 * Notification for a received card cache: its id, type, rarity, prestige gained and the card ids
 * it held. Only CacheId has a short element name ("cSl").
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.Entities.Caches;

namespace Prosper.ClientObjects.Notifications
{
    public class CardCacheRecieved : PersistentNotification
    {
        [BsonElement("cSl")]
        public int CacheId { get; set; }
        public int PrestigeReceived { get; set; }

        public CacheType Type { get; set; }

        public CacheRarity Rarity { get; set; }

        public List<int> CardsReceived { get; set; }
    }
}
