using System;
using Starborne.Commons.ClientObjects.Rankings;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the places the player climbs in the stored ranking category.
    /// </summary>
    public class MoveUpInRankingCategory : ARankingCategoryTrigger
    {
        public MoveUpInRankingCategory()
        {
        }

        public MoveUpInRankingCategory(MoveUpInRankingCategory other) : base(other)
        {
        }

        public MoveUpInRankingCategory(byte id, int needed, RankingCategory category) : base(id, needed, category)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new MoveUpInRankingCategory(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.RankingChanged;

                // Progress is the number of places climbed; a first placing (old position 0) or a
                // drop counts nothing.
                if (action != null && action.Category == Category && action.OldPosition > 0 && action.NewPosition > 0 && action.NewPosition < action.OldPosition)
                {
                    AddProgress(action.OldPosition - action.NewPosition);
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("Climb {0} {1} in the {2} ranking.", Needed, DravaRix.XString.Inflect("place", Needed), Category);
        }
    }
}
