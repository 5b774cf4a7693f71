/*
 * Single-battle record trigger limited to the stored unit Type. Each combat action's count for
 * that type, zero if absent, is compared with Progress, and only a higher count is passed to
 * updateProgress. Example: with Progress 3, a battle destroying 3 of the type changes nothing
 * because the test is strictly greater, while 4 is passed on.
 */
using System;
using Prosper;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts the most enemy ships of the stored type destroyed in a single battle.
    /// </summary>
    public class DestroyUnitsOfTypeInCombat : AUnitTrigger
    {
        public DestroyUnitsOfTypeInCombat()
        {
        }

        public DestroyUnitsOfTypeInCombat(DestroyUnitsOfTypeInCombat other) : base(other)
        {
        }

        public DestroyUnitsOfTypeInCombat(byte id, UnitType type, int needed) : base(id, type, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DestroyUnitsOfTypeInCombat(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.ICombatAction;

                // The best single battle counts, so a weaker battle later changes nothing.
                if (action != null && action.Destroyed != null && DestroyedOfType(action) > Progress)
                {
                    return updateProgress(DestroyedOfType(action));
                }
            }

            return false;
        }

        private int DestroyedOfType(Actions.ICombatAction action)
        {
            int destroyed;
            // An absent type yields 0, so such a battle does not pass the test while Progress is
            // zero or more.
            return action.Destroyed.TryGetValue(Type, out destroyed) ? destroyed : 0;
        }

        public override string ToString()
        {
            // The goal number is always written, followed by the definition's name inflected by
            // Needed.
            return String.Format("Destroy {0} enemy {1} in a single battle.", Needed, DravaRix.XString.Inflect(GetDefinition().Name, Needed));
        }
    }
}
