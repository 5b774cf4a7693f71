/*
 * A loot-table cache in the Inventory category. Its type and rarity are fixed at construction, and
 * it provides a copy method and a display label.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using DravaRix;
using Starborne.Commons.Entities.Caches.Claimed;

namespace Starborne.Commons.Entities.Caches
{
    public class BundleCache : ACache
    {
        [BsonElement("lootIds")] public int[] LootTableIds { get; set; }

        [BsonElement("portraits")] public int PortraitIds { get; set; }

        public BundleCache(CacheType type, CacheRarity rarity, int[] lootTableIds)
        {
            CacheType = type;
            CacheRarity = rarity;
            LootTableIds = lootTableIds;
        }

        public override CacheCategory Category
        {
            get { return CacheCategory.Inventory; }
        }

        public sealed override CacheType CacheType { get; set; }
        public sealed override CacheRarity CacheRarity { get; set; }

        public override ACache GetCopy()
        {
            // The copy shares the LootTableIds array with the original. OwnerId, Id, Version and
            // DateReceivedTicks are left at their defaults.
            return new BundleCache(CacheType, CacheRarity, LootTableIds)
            {
                _name = _name,
                PortraitIds = PortraitIds,
                CacheLevel = CacheLevel,
                Description = Description,
                TemplateId = TemplateId
            };
        }

        public string RewardToString()
        {
            // Joins the rarity, the type name passed through SplitCamelCase, and the word Cache
            // with spaces.
            return string.Format("{0} {1} Cache", CacheRarity, CacheType.ToString().SplitCamelCase());
        }
    }
}
