/*
 * Counts completed missions of any difficulty, one per MissionCompleted context, until Needed is
 * reached. CompleteMissionOfLevel filters the same context by difficulty.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    public class CompleteMissions : ASingleTrigger
    {
        public CompleteMissions(CompleteMissions other) : base(other) { }

        public CompleteMissions(byte id, int needed) : base(id, needed) { }

        public CompleteMissions() { }

        public override AAchievementTrigger GetCopy()
        {
            return new CompleteMissions(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                Actions.MissionCompleted completedMission = context as Actions.MissionCompleted;

                if (completedMission != null)
                {
                    // Same effect as AddProgress: Progress grows by 1, then is clamped to Needed,
                    // and Completed is set once it reaches Needed.
                    Progress += 1;
                    CheckIfCompleted();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Needed 1 gives the article "a"; higher counts print the number instead.
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string missionWord = DravaRix.XString.Inflect("mission", Needed);

            return String.Format("Complete {0} {1}.", amount, missionWord);
        }
    }
}
