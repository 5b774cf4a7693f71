/*
 * Card selection filter where a card counts as valid if the holder accepts it in one fixed slot
 * index. The cards passed in are copied into a list when the filter is built.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes.Cards;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.CardSelection
{
    public class AttachableCardFilter : ACardSelectionFilter
    {
        private readonly ICardHolder _holder;
        private readonly CardSlotIndex _slotIndex;

        public AttachableCardFilter(IEnumerable<Card> cards, ICardHolder holder, CardSlotIndex slotIndex)
        {
            _cards = cards.ToList();
            _holder = holder;
            _slotIndex = slotIndex;
        }

        public override bool IsValid(Card card)
        {
            return _holder.IsValid(card, _slotIndex);
        }
    }
}
