using System;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.ClientObjects.Rankings;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Completes once the player reaches the stored rank, or better, in the stored ranking category.
    /// </summary>
    public class ReachRankInCategory : ARankingCategoryTrigger
    {
        /// <summary>
        /// The rank to reach; 1 is the top.
        /// </summary>
        [BsonElement("r")]
        public int Rank { get; set; }

        public ReachRankInCategory()
        {
        }

        public ReachRankInCategory(ReachRankInCategory other) : base(other)
        {
            this.Rank = other.Rank;
        }

        public ReachRankInCategory(byte id, int rank, RankingCategory category) : base(id, 1, category)
        {
            this.Rank = rank;
        }

        public override AAchievementTrigger GetCopy()
        {
            return new ReachRankInCategory(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.RankingChanged;

                // Rank 1 is the top, so any place at or above the wanted rank completes it.
                if (action != null && action.Category == Category && action.NewPosition > 0 && action.NewPosition <= Rank)
                {
                    return updateProgress(Needed);
                }
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("Reach rank {0} in the {1} ranking.", Rank, Category);
        }
    }
}
