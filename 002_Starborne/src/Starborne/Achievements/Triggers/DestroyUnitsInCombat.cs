/*
 * Trigger whose progress is a record, not a total. A combat action matters only when its destroyed
 * ships, summed over all types, exceed the current Progress. That sum is handed to updateProgress,
 * and its result is returned. Example: with Progress 7, a battle with 5 kills is ignored and one
 * with 9 is passed on.
 */
using System;
using System.Linq;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts the most enemy ships destroyed in a single battle.
    /// </summary>
    public class DestroyUnitsInCombat : ASingleTrigger
    {
        public DestroyUnitsInCombat()
        {
        }

        public DestroyUnitsInCombat(DestroyUnitsInCombat other) : base(other)
        {
        }

        public DestroyUnitsInCombat(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DestroyUnitsInCombat(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.ICombatAction;

                // The best single battle counts, so a weaker battle later changes nothing.
                if (action != null && action.Destroyed != null && action.Destroyed.Values.Sum() > Progress)
                {
                    return updateProgress(action.Destroyed.Values.Sum());
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Unlike the counting triggers, the number is always written, even for a goal of one.
            return String.Format("Destroy {0} enemy {1} in a single battle.", Needed, DravaRix.XString.Inflect("ship", Needed));
        }
    }
}
