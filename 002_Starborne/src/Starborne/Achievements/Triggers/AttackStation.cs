/*
 * Counts attacks on stations whose target is not an NPC, one per StationAttacked context. The same
 * context also feeds BombStation, which further requires bomb damage.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    public class AttackStation : ASingleTrigger
    {
        public AttackStation()
        {
        }

        public AttackStation(AttackStation other) : base(other)
        {
        }

        public AttackStation(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new AttackStation(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.StationAttacked;

                // An NPC target or another context type leaves progress unchanged and returns
                // false.
                if (context1 != null && !context1.Target.IsNpc)
                {
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Needed 1 gives "Attack a ..."; larger values replace the article with the number.
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string outpostWord = DravaRix.XString.Inflect("station", Needed);

            return String.Format("Attack {0} {1}.", amount, outpostWord);
        }
    }
}
