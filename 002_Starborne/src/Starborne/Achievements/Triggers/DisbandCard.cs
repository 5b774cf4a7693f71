/*
 * Trigger that adds one for every card-disassembled report, with no condition on the card itself.
 * Any other context returns false, as does every call once the trigger is Completed. For a goal of
 * one the text reads "Disband a …"; otherwise the number is written.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts cards taken apart.
    /// </summary>
    public class DisbandCard : ASingleTrigger
    {
        public DisbandCard()
        {
        }

        public DisbandCard(DisbandCard other) : base(other)
        {
        }

        public DisbandCard(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DisbandCard(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.CardDisassembled;

                if (action != null && true)
                {
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string cardWord = DravaRix.XString.Inflect("card", Needed);

            return String.Format("Disband {0} {1}.", amount, cardWord);
        }
    }
}
