/*
 * A claimed cache that hands every value to the base constructor and reports the Achievement
 * category, the same one AchievementCache uses for unclaimed caches.
 */
using System.Collections.Generic;
using Prosper;
using Prosper.Attributes.Cards;

namespace Starborne.Commons.Entities.Caches.Claimed
{
    public class ClaimedRewardCache : ClaimedCache
    {
        public ClaimedRewardCache(short playerId, int prestige, IEnumerable<Card> cards, Dictionary<UnitType, short> shipsByType, int influence, DynamicResource resources, int plat) : base(playerId, prestige, cards, shipsByType, influence, resources, plat)
        {
        }

        public override CacheCategory CategoryType
        {
            get { return CacheCategory.Achievement; }
        }
    }
}
