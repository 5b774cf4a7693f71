/*
 * Trigger that adds up every enemy ship destroyed in any combat action by summing the per-type
 * counts in Destroyed. Example: Destroyed holding 4 of one type and 2 of another adds 6. Totals
 * carry over from battle to battle until the trigger is Completed.
 */
using System;
using System.Linq;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the enemy ships destroyed over all battles.
    /// </summary>
    public class DestroyUnit : ASingleTrigger
    {
        public DestroyUnit()
        {
        }

        public DestroyUnit(DestroyUnit other) : base(other)
        {
        }

        public DestroyUnit(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DestroyUnit(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                // Any ICombatAction counts; no NPC check is made on the opponent.
                var action = context as Actions.ICombatAction;

                // Every battle adds to the total; one that adds nothing returns false.
                if (action != null && action.Destroyed != null && action.Destroyed.Values.Sum() > 0)
                {
                    // The sum is computed a second time here and equals the value just tested.
                    AddProgress(action.Destroyed.Values.Sum());
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string shipWord = DravaRix.XString.Inflect("ship", Needed);

            return String.Format("Destroy {0} enemy {1}.", amount, shipWord);
        }
    }
}
