/*
 * Achievement trigger that moves forward each time an AllianceJoined action is reported, and stops
 * counting once Completed. ToString gives the goal text for it.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts alliances joined.
    /// </summary>
    public class JoinAlliance : ASingleTrigger
    {
        public JoinAlliance()
        {
        }

        public JoinAlliance(JoinAlliance other) : base(other)
        {
        }

        public JoinAlliance(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new JoinAlliance(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            // A completed trigger ignores every context and returns false, so AddProgress is never
            // reached after completion.
            if (!Completed)
            {
                var action = context as Actions.AllianceJoined;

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
            // Needed of 3 gives "Join 3 alliances."; a Needed of 1 or less gives the singular
            // sentence.
            return Needed > 1 ? String.Format("Join {0} alliances.", Needed) : "Join an alliance.";
        }
    }
}
