/*
 * Trigger that adds one for each disassembled card whose Type equals the stored CardType. The
 * trigger holds that type itself, unlike the base-class type triggers, so its own constructors
 * must carry it. The goal text puts the type's enum name between the amount and the inflected word
 * "card".
 */
using System;
using Prosper.Attributes.Cards;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts taken-apart cards of the stored card type only.
    /// </summary>
    public class DisbandCardOfType : ASingleTrigger
    {
        /// <summary>
        /// The type of card
        /// </summary>
        public CardType Type { get; set; }

        public DisbandCardOfType()
        {
        }

        public DisbandCardOfType(DisbandCardOfType other) : base(other)
        {
            // Without this line, a copy made by GetCopy would count the default card type instead.
            this.Type = other.Type;
        }

        public DisbandCardOfType(byte id, CardType type, int needed) : base(id, needed)
        {
            this.Type = type;
        }

        public override AAchievementTrigger GetCopy()
        {
            return new DisbandCardOfType(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.CardDisassembled;

                if (action != null && action.Card.Type == Type)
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

            // Type.ToString() gives the enum member's name as declared.
            return String.Format("Disband {0} {1} {2}.", amount, Type.ToString(), cardWord);
        }
    }
}
