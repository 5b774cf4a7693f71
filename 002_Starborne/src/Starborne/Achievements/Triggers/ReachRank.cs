using System;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.ClientObjects.Rankings;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Completes once the player reaches the stored rank, or better, in the overall (points) ranking.
    /// </summary>
    public class ReachRank : ASingleTrigger
    {
        /// <summary>
        /// The rank to reach; 1 is the top.
        /// </summary>
        [BsonElement("r")]
        public int Rank { get; set; }

        public ReachRank()
        {
        }

        public ReachRank(ReachRank other) : base(other)
        {
            this.Rank = other.Rank;
        }

        public ReachRank(byte id, int rank) : base(id, 1)
        {
            this.Rank = rank;
        }

        public override AAchievementTrigger GetCopy()
        {
            return new ReachRank(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.RankingChanged;

                // Rank 1 is the top, so any place at or above the wanted rank completes it.
                if (action != null && action.Category == RankingCategory.Points && action.NewPosition > 0 && action.NewPosition <= Rank)
                {
                    return updateProgress(Needed);
                }
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("Reach rank {0} in the rankings.", Rank);
        }
    }
}
