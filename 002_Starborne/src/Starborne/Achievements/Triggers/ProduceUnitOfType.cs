/*
 * Achievement trigger summing produced ships of one stored UnitType. An action counts only when
 * its Type matches and its Amount is positive, and then adds the whole Amount. The goal text names
 * the unit from its definition.
 */
using System;
using Prosper;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the ships of the stored type produced.
    /// </summary>
    public class ProduceUnitOfType : AUnitTrigger
    {
        public ProduceUnitOfType()
        {
        }

        public ProduceUnitOfType(ProduceUnitOfType other) : base(other)
        {
        }

        public ProduceUnitOfType(byte id, UnitType type, int needed) : base(id, type, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new ProduceUnitOfType(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.IUnitsProducedAction;

                // Every battle adds to the total; one that adds nothing returns false.
                if (action != null && action.Type == Type && action.Amount > 0)
                {
                    // The full Amount of the matching action goes to AddProgress, not a count of
                    // one per action.
                    AddProgress(action.Amount);
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";

            // The noun is GetDefinition().Name for the stored type, passed through XString.Inflect
            // with Needed, so the text names the unit rather than a fixed word.
            return String.Format("Produce {0} {1}.", amount, DravaRix.XString.Inflect(GetDefinition().Name, Needed));
        }
    }
}
