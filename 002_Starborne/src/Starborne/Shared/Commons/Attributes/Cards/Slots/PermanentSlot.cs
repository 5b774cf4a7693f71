/*
 * Two subclasses narrow AttachableSlot by card duration: PermanentSlot accepts only cards whose
 * Duration is None, and TimedSlot accepts only Timed ones. Both then defer to the base check of
 * type and slot index.
 */
using Prosper.Attributes.Cards;

namespace Starborne.Shared.Commons.Attributes.Cards.Slots
{
    public class PermanentSlot : AttachableSlot
    {
        public override CardSlotIndex Index { get; set; }
        public override bool CanNotRemove { get; set; }

        public override bool Allows(Card card)
        {
            if (card.Duration != CardDuration.None)
            {
                return false;
            }

            return base.Allows(card);
        }
    }

    public class TimedSlot : AttachableSlot
    {
        public override CardSlotIndex Index { get; set; }
        public override bool CanNotRemove { get; set; }

        public override bool Allows(Card card)
        {
            // A null card makes the null-conditional yield null, which differs from Timed, so the
            // card is rejected before base.Allows reads its Type.
            if (card?.Duration != CardDuration.Timed)
            {
                return false;
            }

            return base.Allows(card);
        }
    }
}
