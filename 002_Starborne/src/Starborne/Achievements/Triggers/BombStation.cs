/*
 * Counts station attacks that dealt bomb damage to a non-NPC target. It reads the same
 * StationAttacked context that AttackStation counts without the damage condition.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    public class BombStation : ASingleTrigger
    {
        public BombStation()
        {
        }

        public BombStation(BombStation other) : base(other)
        {
        }

        public BombStation(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new BombStation(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.StationAttacked;

                // BombDamage must be strictly positive, so an attack with zero bomb damage counts
                // for AttackStation but not here.
                if ((context1 != null) && (context1.BombDamage > 0) && !context1.Target.IsNpc)
                {
                    // Adds 1 per qualifying attack, not per point of damage dealt.
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string outpostWord = DravaRix.XString.Inflect("station", Needed);

            return String.Format("Bomb {0} {1}.", amount, outpostWord);
        }
    }
}
