/*
 * Counts attacks on player outposts of the configured OutpostType, one per matching
 * OutpostAttacked context. Its description names the outpost type through the definition lookup in
 * AOutpostTrigger.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Outposts;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Extra stored fields are skipped on load rather than causing an error.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class AttackOutpostOfType : AOutpostTrigger
    {
        public AttackOutpostOfType() { }

        public AttackOutpostOfType(byte id, OutpostType type, int needed) : base(id, type, needed) { }

        public AttackOutpostOfType(AttackOutpostOfType other) : base(other) { }

        public override AAchievementTrigger GetCopy()
        {
            return new AttackOutpostOfType(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var context1 = context as Actions.OutpostAttacked;

                // Only a player outpost of this trigger's type counts, as in DisableOutpostOfType.
                if (context1 != null && !context1.Target.IsNpc && context1.Outpost != null && context1.Outpost.OPType == Type)
                {
                    AddProgress();
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            // The article and the inflected word both come from the definition's Name, so the
            // article follows the actual type name; GetDefinition runs once for each of them.
            string amount = Needed > 1 ? Needed.ToString() : DravaRix.XString.GetIndefiniteArticle(GetDefinition().Name);
            string outpostWord = DravaRix.XString.Inflect(GetDefinition().Name, Needed);

            return String.Format("Attack {0} {1}.", amount, outpostWord);
        }
    }
}
