/*
 * Trigger that adds up discovered missions. Each MissionsDiscovered report adds the number of
 * entries in Detected at once, and an empty or missing list returns false. Example: a report with
 * 3 detected missions and Needed 10 moves progress by 3. The goal text reads "Discover a …" for a
 * goal of one and gives the number otherwise.
 */
using System;
using System.Linq;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the missions the player discovers.
    /// </summary>
    public class DiscoverMission : ASingleTrigger
    {
        public DiscoverMission()
        {
        }

        public DiscoverMission(DiscoverMission other) : base(other)
        {
        }

        public DiscoverMission(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DiscoverMission(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.MissionsDiscovered;

                // Every battle adds to the total; one that adds nothing returns false.
                if (action != null && action.Detected != null && action.Detected.Count() > 0)
                {
                    // Count() enumerates Detected again, so duplicate entries each count.
                    AddProgress(action.Detected.Count());
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string missionWord = DravaRix.XString.Inflect("mission", Needed);

            return String.Format("Discover {0} {1}.", amount, missionWord);
        }
    }
}
