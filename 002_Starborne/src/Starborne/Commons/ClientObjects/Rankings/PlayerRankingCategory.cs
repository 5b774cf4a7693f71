/*
 * Pairs a ranking category with its array of EmpireRanking entries; the constructor keeps a
 * reference to the given array, so later changes to that array show through here.
 */
using Prosper;

namespace Starborne.Commons.ClientObjects.Rankings
{
    public class PlayerRankingCategory: AObject
    {
        public RankingCategory RankingCategory { get; set; }

        public Commons.Rankings.EmpireRanking[] PlayerRankingItems { get; set; }

        public PlayerRankingCategory(RankingCategory category, Commons.Rankings.EmpireRanking[] rankingItems)
        {
            this.RankingCategory = category;
            this.PlayerRankingItems = rankingItems;
        }
    }
}
