/*
 * Trigger that adds one for each disabled outpost, with a target that is not an NPC, whose OPType
 * equals the stored Type. A report with no Outpost, or an outpost of another type, returns false
 * without progress. The goal text names the outpost definition.
 */
using System;
using Prosper.Entities.Outposts;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts player outposts of the stored type disabled in an attack.
    /// </summary>
    public class DisableOutpostOfType : AOutpostTrigger
    {
        public DisableOutpostOfType()
        {
        }

        public DisableOutpostOfType(DisableOutpostOfType other) : base(other)
        {
        }

        public DisableOutpostOfType(byte id, OutpostType type, int needed) : base(id, type, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DisableOutpostOfType(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.OutpostAttacked;

                // Outpost is null-checked before OPType is read, so a report without an outpost is
                // skipped instead of throwing.
                if (action != null && action.WasDisabled && !action.Target.IsNpc && action.Outpost != null && action.Outpost.OPType == Type)
                {
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // A goal of one takes the definition name's indefinite article; above one, the number
            // is written.
            string amount = Needed > 1 ? Needed.ToString() : DravaRix.XString.GetIndefiniteArticle(GetDefinition().Name);
            string outpostWord = DravaRix.XString.Inflect(GetDefinition().Name, Needed);

            return String.Format("Disable {0} {1}.", amount, outpostWord);
        }
    }
}
