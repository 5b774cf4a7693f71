/*
 * Counts completed fleet events of any difficulty, one per FleetEventCompleted context, until
 * Needed is reached. CompleteFleetEventOfLevel filters the same context by difficulty.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Achievements.Triggers
{
    public class CompleteFleetEvent : ASingleTrigger
    {
        public CompleteFleetEvent()
        {
        }

        public CompleteFleetEvent(CompleteFleetEvent other) : base(other)
        {
        }

        public CompleteFleetEvent(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new CompleteFleetEvent(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                Actions.FleetEventCompleted castedContext = context as Actions.FleetEventCompleted;

                if (castedContext != null)
                {
                    // Incrementing and then calling CheckIfCompleted has the same effect as
                    // AddProgress. With Needed 2, the second event makes Progress 2 and sets
                    // Completed, after which further events return false.
                    Progress += 1;
                    CheckIfCompleted();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string missionWord = DravaRix.XString.Inflect("fleet event", Needed);

            return String.Format("Complete {0} {1}.", amount, missionWord);
        }
    }
}
