/*
 * A sealed loot-table cache in the Inventory category that also carries a prestige value. Type,
 * rarity and table ids come from the constructor.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.Entities.Caches.Claimed;
using DravaRix;

namespace Starborne.Commons.Entities.Caches
{
    /// <summary>
    /// Stored elements with no matching member are skipped on load instead of raising a
    /// deserialization error.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class RandomCache : ACache
    {
        [BsonElement("lootIds")] public int[] LootTableIds { get; set; }

        [BsonElement("prestige")] public int Prestige { get; set; }

        public RandomCache(CacheType type, CacheRarity rarity, int[] lootTableIds)
        {
            CacheType = type;
            CacheRarity = rarity;
            LootTableIds = lootTableIds;
        }

        public override CacheCategory Category
        {
            get { return CacheCategory.Inventory; }
        }

        [BsonElement("type")]
        public override CacheType CacheType { get; set; }

        [BsonElement("rarity")]
        public override CacheRarity CacheRarity { get; set; }

        public override ACache GetCopy()
        {
            // Copies prestige along with the base fields but shares the LootTableIds array.
            // OwnerId, Id, Version and DateReceivedTicks are not copied.
            return new RandomCache(CacheType, CacheRarity, LootTableIds)
            {
                _name = _name,
                CacheLevel = CacheLevel,
                Prestige = Prestige,
                Description = Description,
                TemplateId = TemplateId
            };
        }

        public string RewardToString()
        {
            return string.Format("{0} {1} Cache", CacheRarity, CacheType.ToString().SplitCamelCase());
        }
    }
}
