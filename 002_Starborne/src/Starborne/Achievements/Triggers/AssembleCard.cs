/*
 * Counts assembled cards of any type, one per CardAssembled context, until Needed is reached.
 * Other context types leave progress unchanged and return false.
 */
using Prosper.Attributes.Cards;
using System;

namespace Starborne.Achievements.Triggers
{
    public class AssembleCard : ASingleTrigger
    {
        public AssembleCard()
        {
        }

        public AssembleCard(AssembleCard other) : base(other)
        {
        }

        public AssembleCard(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new AssembleCard(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var castedContext = context as Actions.CardAssembled;

                if (castedContext != null)
                {
                    // AddProgress adds 1 and, once Progress reaches Needed, clamps it to Needed
                    // and sets Completed.
                    this.AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Needed 1 reads "Assemble a ..." and Needed 4 puts 4 in place of the article. Needed
            // 0 also gets "a", since only values above 1 print the number.
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string cardWord = DravaRix.XString.Inflect("card", Needed);

            return String.Format("Assemble {0} {1}.", amount, cardWord);
        }
    }
}
