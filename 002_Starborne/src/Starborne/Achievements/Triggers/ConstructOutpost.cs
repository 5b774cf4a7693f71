/*
 * Counts constructed outposts of any type, one per OutpostConstructed context, until Needed is
 * reached. ConstructOutpostOfType narrows the same context to one OutpostType.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Achievements.Triggers
{
    public class ConstructOutpost : ASingleTrigger
    {
        public ConstructOutpost() { }

        public ConstructOutpost(ConstructOutpost other) : base(other) { }

        public ConstructOutpost(byte id, int needed) : base(id, needed) { }

        public override AAchievementTrigger GetCopy()
        {
            return new ConstructOutpost(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.OutpostConstructed;

                if (context1 != null)
                {
                    // Increment, then CheckIfCompleted: with Needed 3, the third outpost clamps
                    // Progress to 3 and sets Completed.
                    Progress += 1;
                    CheckIfCompleted();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // A single outpost uses "an"; larger Needed values print the count.
            string amount = Needed > 1 ? Needed.ToString() : "an";
            string outpostWord = DravaRix.XString.Inflect("outpost", Needed);

            return String.Format("Construct {0} {1}.", amount, outpostWord);
        }
    }
}
