/*
 * Counts attacks on outposts whose target is not an NPC, one per OutpostAttacked context,
 * regardless of outpost type.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Lets deserialization skip stored fields this class does not declare instead of failing.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class AttackOutpost : ASingleTrigger
    {
        public AttackOutpost()
        {
        }

        public AttackOutpost(AttackOutpost other) : base(other)
        {
        }

        public AttackOutpost(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new AttackOutpost(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.OutpostAttacked;

                // NPC targets never count, and a null context1 short-circuits before Target is
                // read.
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
            // Uses "an" for a single outpost and the number for larger Needed values.
            string amount = Needed > 1 ? Needed.ToString() : "an";
            string outpostWord = DravaRix.XString.Inflect("outpost", Needed);

            return String.Format("Attack {0} {1}.", amount, outpostWord);
        }
    }
}
