/*
 * A cache that carries a fixed reward set for one owner instead of loot table ids: prestige, card
 * ids, ship counts per unit type, influence, resources and Plat. It always reports the Achievement
 * category.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Commons.Entities.Caches.Claimed;

namespace Starborne.Commons.Entities.Caches
{
    public class AchievementCache : ACache
    {
        /// <summary>
        /// Within this class these private setters are only assigned by the constructor and by the
        /// initializer in GetCopy.
        /// </summary>
        [BsonElement("cds")] public IEnumerable<int> CardIds { get; private set; }

        [BsonElement("pre")] public int Prestige { get; private set; }

        [BsonElement("shps")] public Dictionary<UnitType, short> ShipsByType { get; private set; }

        [BsonElement("infl")] public int Influence { get; private set; }

        [BsonElement("pla")] public int Plat { get; private set; }

        [BsonElement("res")] public DynamicResource Resources { get; set; }

        public AchievementCache()
        {
        }

        /// <summary>
        /// CacheType and CacheRarity are not set here, so they stay at their enum defaults until
        /// assigned.
        /// </summary>
        public AchievementCache(short playerId, int prestige, IEnumerable<int> cardIds,
            Dictionary<UnitType, short> shipsByType, int influence, DynamicResource resources, int plat)
        {
            OwnerId = playerId;
            Prestige = prestige;
            CardIds = cardIds;
            ShipsByType = shipsByType;
            Influence = influence;
            Resources = resources;
            Plat = plat;
        }

        public override ACache GetCopy()
        {
            // The copy shares the same CardIds sequence and ShipsByType dictionary as the
            // original, so changing one dictionary changes both. CacheType, CacheRarity, Id,
            // Version and DateReceivedTicks are not carried over.
            return new AchievementCache()
            {
                _name = _name,
                OwnerId = OwnerId,
                Prestige = Prestige,
                CardIds = CardIds,
                ShipsByType = ShipsByType,
                Influence = Influence,
                Resources = Resources,
                Plat = Plat,
                CacheLevel = CacheLevel,
                Description = Description,
                TemplateId = TemplateId
            };
        }

        public override CacheCategory Category
        {
            get { return CacheCategory.Achievement; }
        }

        public override CacheType CacheType { get; set; }
        public override CacheRarity CacheRarity { get; set; }
    }
}
