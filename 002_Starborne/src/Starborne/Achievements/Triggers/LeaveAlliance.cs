/*
 * Achievement trigger that moves forward each time an AllianceLeft action is reported, until the
 * trigger is Completed. ToString words the goal from Needed.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts alliances left.
    /// </summary>
    public class LeaveAlliance : ASingleTrigger
    {
        public LeaveAlliance()
        {
        }

        public LeaveAlliance(LeaveAlliance other) : base(other)
        {
        }

        public LeaveAlliance(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new LeaveAlliance(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            // After completion every context returns false without touching progress, so the
            // caller can tell whether this call counted.
            if (!Completed)
            {
                var action = context as Actions.AllianceLeft;

                if (action != null && true)
                {
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Needed of 2 gives "Leave 2 alliances."; 1 or less gives "Leave an alliance.".
            return Needed > 1 ? String.Format("Leave {0} alliances.", Needed) : "Leave an alliance.";
        }
    }
}
