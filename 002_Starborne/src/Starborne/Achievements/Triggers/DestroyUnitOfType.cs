/*
 * Trigger that adds, for each combat action, the number destroyed of the stored unit Type,
 * accumulating across battles. A type missing from Destroyed counts as zero through
 * DestroyedOfType, so a battle without that type returns false. Example: Destroyed maps Type to 5
 * and another type to 8, so progress grows by 5.
 */
using System;
using Prosper;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the enemy ships of the stored type destroyed over all battles.
    /// </summary>
    public class DestroyUnitOfType : AUnitTrigger
    {
        public DestroyUnitOfType()
        {
        }

        public DestroyUnitOfType(DestroyUnitOfType other) : base(other)
        {
        }

        public DestroyUnitOfType(byte id, UnitType type, int needed) : base(id, type, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DestroyUnitOfType(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.ICombatAction;

                // Every battle adds to the total; one that adds nothing returns false.
                if (action != null && action.Destroyed != null && DestroyedOfType(action) > 0)
                {
                    AddProgress(DestroyedOfType(action));
                    return true;
                }
            }

            return false;
        }

        private int DestroyedOfType(Actions.ICombatAction action)
        {
            int destroyed;
            // TryGetValue turns a missing key into 0 instead of throwing.
            return action.Destroyed.TryGetValue(Type, out destroyed) ? destroyed : 0;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";

            // Above one, the number is printed; otherwise "a", followed by the definition's name
            // inflected by Needed.
            return String.Format("Destroy {0} enemy {1}.", amount, DravaRix.XString.Inflect(GetDefinition().Name, Needed));
        }
    }
}
