/*
 * Acceptance rule for attachable cards: a card fits only when its type is Attachable and its
 * AssignmentTypes include this slot's Index. A null AssignmentTypes list rejects the card.
 */
using System.Linq;
using Prosper.Attributes.Cards;

namespace Starborne.Shared.Commons.Attributes.Cards.Slots
{
    public class AttachableSlot : ICardSlot
    {
        public virtual CardSlotIndex Index { get; set; }

        public virtual bool CanNotRemove { get; set; }

        // Determines if a given card can fit into the slot
        public virtual bool Allows ( Card card )
        {
            if ( card.Type != CardType.Attachable )
            {
                return false;
            }

            if ( card.AssignmentTypes == null ||
                 !card.AssignmentTypes.Contains( Index ) )
            {
                return false;
            }

            return true;
        }
    }
}
