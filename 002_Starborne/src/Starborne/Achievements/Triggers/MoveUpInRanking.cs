using System;
using Starborne.Commons.ClientObjects.Rankings;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the places the player climbs in the overall (points) ranking.
    /// </summary>
    public class MoveUpInRanking : ASingleTrigger
    {
        public MoveUpInRanking()
        {
        }

        public MoveUpInRanking(MoveUpInRanking other) : base(other)
        {
        }

        public MoveUpInRanking(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new MoveUpInRanking(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.RankingChanged;

                // Progress is the number of places climbed; a first placing (old position 0) or a
                // drop counts nothing.
                if (action != null && action.Category == RankingCategory.Points && action.OldPosition > 0 && action.NewPosition > 0 && action.NewPosition < action.OldPosition)
                {
                    AddProgress(action.OldPosition - action.NewPosition);
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("Climb {0} {1} in the rankings.", Needed, DravaRix.XString.Inflect("place", Needed));
        }
    }
}
