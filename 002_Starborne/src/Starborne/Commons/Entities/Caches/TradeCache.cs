/*
 * An Inventory-category cache tied to a single loot table, with a count of cards to drop and a
 * prestige value. Type, rarity, table and count all come from the constructor.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using DravaRix;
using Starborne.Commons.Entities.Caches.Claimed;

namespace Starborne.Commons.Entities.Caches
{
    public class TradeCache : ACache
    {
        /// <summary>
        /// A single table id, stored under the same element name that RandomCache and BundleCache
        /// use for an array of ids.
        /// </summary>
        [BsonElement("lootIds")] public int LootTableId { get; set; }

        [BsonElement("prestige")] public int Prestige { get; set; }

        [BsonElement("toDrop")] public int CardsToDrop { get; set; }

        public TradeCache(CacheType type, CacheRarity rarity, int lootTableId, int cardsToDrop)
        {
            CacheType = type;
            CacheRarity = rarity;
            LootTableId = lootTableId;
            CardsToDrop = cardsToDrop;
        }

        public override CacheCategory Category
        {
            get { return CacheCategory.Inventory; }
        }

        [BsonElement("type")]
        public sealed override CacheType CacheType { get; set; }

        [BsonElement("rarity")]
        public sealed override CacheRarity CacheRarity { get; set; }

        /// <summary>
        /// Builds the copy from the constructor arguments, then sets the remaining fields. OwnerId,
        /// Id, Version and DateReceivedTicks keep their defaults.
        /// </summary>
        public override ACache GetCopy()
        {
            // TemplateId is copied, like the other caches.
            return new TradeCache(CacheType, CacheRarity, LootTableId, CardsToDrop)
            {
                _name = _name,
                TemplateId = TemplateId,
                CacheLevel = CacheLevel,
                Prestige = Prestige,
                Description = Description
            };
        }

        public string RewardToString()
        {
            return string.Format("{0} {1} Cache", CacheRarity, CacheType.ToString().SplitCamelCase());
        }
    }
}
