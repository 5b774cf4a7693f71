/*
 * Trigger that adds one for each attack that destroys a station whose target is not an NPC.
 * Attacks that leave the station standing, NPC targets and other contexts add nothing and return
 * false. The goal text reads "Destroy a …" for a goal of one and "Destroy 3 …" for a goal of
 * three.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts player stations destroyed in an attack.
    /// </summary>
    public class DestroyStation : ASingleTrigger
    {
        public DestroyStation()
        {
        }

        public DestroyStation(DestroyStation other) : base(other)
        {
        }

        public DestroyStation(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DestroyStation(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.StationAttacked;

                if (action != null && action.WasDestroyed && !action.Target.IsNpc)
                {
                    // Each qualifying attack adds a single step, whatever else it destroyed.
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string stationWord = DravaRix.XString.Inflect("station", Needed);

            return String.Format("Destroy {0} {1}.", amount, stationWord);
        }
    }
}
