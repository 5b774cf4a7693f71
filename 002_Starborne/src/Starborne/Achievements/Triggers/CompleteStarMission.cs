/*
 * Counts completed star missions of any difficulty, one per StarMissionCompleted context.
 * MissionCompleted contexts do not count here, and CompleteStarMissionOfLevel narrows the same
 * context to one difficulty.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    public class CompleteStarMission : ASingleTrigger
    {
        public CompleteStarMission() { }

        public CompleteStarMission(CompleteStarMission other) : base(other) { }

        public CompleteStarMission(byte id, int needed) : base(id, needed) { }

        public override AAchievementTrigger GetCopy()
        {
            return new CompleteStarMission(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                Actions.StarMissionCompleted completedMission = context as Actions.StarMissionCompleted;

                if (completedMission != null)
                {
                    // After completion, the outer Completed check makes further contexts return
                    // false, so Progress never exceeds Needed.
                    Progress += 1;
                    CheckIfCompleted();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // With Needed 1 the text starts "Complete a "; with Needed 2 it starts "Complete 2 ".
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string missionWord = DravaRix.XString.Inflect("star mission", Needed);

            return String.Format("Complete {0} {1}.", amount, missionWord);
        }
    }
}
