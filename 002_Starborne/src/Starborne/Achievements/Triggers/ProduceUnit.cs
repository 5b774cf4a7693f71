/*
 * Achievement trigger summing produced ships of every type. A units-produced action with a
 * positive Amount adds that Amount to progress, until the trigger is Completed.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Adds up the ships produced, of any type.
    /// </summary>
    public class ProduceUnit : ASingleTrigger
    {
        public ProduceUnit()
        {
        }

        public ProduceUnit(ProduceUnit other) : base(other)
        {
        }

        public ProduceUnit(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new ProduceUnit(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.IUnitsProducedAction;

                // Every battle adds to the total; one that adds nothing returns false.
                if (action != null && action.Amount > 0)
                {
                    // The whole Amount is passed to AddProgress, so one action producing 5 ships
                    // counts as 5, not as one event.
                    AddProgress(action.Amount);
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Needed 1 gives "Produce a" plus the inflected noun; Needed 20 gives "Produce 20"
            // plus it.
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string shipWord = DravaRix.XString.Inflect("ship", Needed);

            return String.Format("Produce {0} {1}.", amount, shipWord);
        }
    }
}
