/*
 * Counts built stations, one per StationBuilt context, until Needed is reached. Attacks on
 * stations are counted by AttackStation and BombStation instead.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Achievements.Triggers
{
    public class ConstructStation : ASingleTrigger
    {
        public ConstructStation()
        {
        }

        public ConstructStation(ConstructStation other) : base(other)
        {
        }

        public ConstructStation(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new ConstructStation(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.StationBuilt;

                // Any StationBuilt context counts, with no target or type filter; the increment
                // and CheckIfCompleted clamp Progress at Needed.
                if (context1 != null)
                {
                    Progress += 1;
                    CheckIfCompleted();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Needed 1 gives "Construct a "; larger values print the number.
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string outpostWord = DravaRix.XString.Inflect("station", Needed);

            return String.Format("Construct {0} {1}.", amount, outpostWord);
        }
    }
}
