/*
 * Counts assembled cards whose type equals the configured CardType, one per matching CardAssembled
 * context. Its description includes the type name.
 */
using Prosper.Attributes.Cards;
using System;

namespace Starborne.Achievements.Triggers
{
    public class AssembleCardOfType : ASingleTrigger
    {
        /// <summary>
        /// The type of card
        /// </summary>
        public CardType Type { get; set; }

        public AssembleCardOfType()
        {
        }

        public AssembleCardOfType(AssembleCardOfType other) : base(other)
        {
            this.Type = other.Type;
        }

        public AssembleCardOfType(byte id, CardType type, int needed) : base(id, needed)
        {
            this.Type = type;
        }

        public override AAchievementTrigger GetCopy()
        {
            return new AssembleCardOfType(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var castedContext = context as Actions.CardAssembled;

                // The null check comes first, so a context of another type short-circuits before
                // Card is read; a card of another type returns false without progress.
                if ((castedContext != null) && (castedContext.Card.Type == Type))
                {
                    this.AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // With Needed 3 the text is "Assemble 3 ", then Type.ToString(), then the word Inflect
            // returns for "card" and 3, then a period.
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string cardWord = DravaRix.XString.Inflect("card", Needed);

            return String.Format("Assemble {0} {1} {2}.", amount, Type.ToString(), cardWord);
        }
    }
}
