/*
 * Counts constructed outposts whose OutpostType equals the configured Type, one per matching
 * OutpostConstructed context. Its description names that type through AOutpostTrigger's definition
 * lookup.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Outposts;

namespace Starborne.Achievements.Triggers
{
    public class ConstructOutpostOfType : AOutpostTrigger
    {
        public ConstructOutpostOfType() { }

        public ConstructOutpostOfType(byte id, OutpostType type, int needed) : base(id, type, needed) { }

        public ConstructOutpostOfType(ConstructOutpostOfType other) : base(other) { }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.OutpostConstructed;

                // The type is read from the context itself, not from an outpost object as in
                // AttackOutpostOfType; other types return false without progress.
                if ((context1 != null) && (context1.Type == Type))
                {
                    Progress += 1;
                    CheckIfCompleted();
                    return true;
                }
            }

            return false;
        }

        public override AAchievementTrigger GetCopy()
        {
            return new ConstructOutpostOfType(this);
        }

        public override string ToString()
        {
            // For Needed 1, the article is derived from the type's definition Name rather than
            // being fixed.
            string amount = Needed > 1 ? Needed.ToString() : DravaRix.XString.GetIndefiniteArticle(GetDefinition().Name);
            string outpostWord = DravaRix.XString.Inflect(GetDefinition().Name, Needed);

            return String.Format("Construct {0} {1}.", amount, outpostWord);
        }
    }
}
