/*
 * Trigger that adds one for each attack that disables an outpost whose target is not an NPC. Other
 * contexts, attacks that leave the outpost working and NPC targets return false. The goal text
 * uses "an" for a goal of one, as in "Disable an …", and the number otherwise.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts player outposts disabled in an attack.
    /// </summary>
    public class DisableOutpost : ASingleTrigger
    {
        public DisableOutpost()
        {
        }

        public DisableOutpost(DisableOutpost other) : base(other)
        {
        }

        public DisableOutpost(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DisableOutpost(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.OutpostAttacked;

                if (action != null && action.WasDisabled && !action.Target.IsNpc)
                {
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "an";
            string outpostWord = DravaRix.XString.Inflect("outpost", Needed);

            return String.Format("Disable {0} {1}.", amount, outpostWord);
        }
    }
}
