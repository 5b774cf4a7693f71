/*
 * Card selection filter whose validity test is a caller-supplied predicate. The card sequence is
 * copied into a list when the filter is built, so later changes to the source do not affect it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes.Cards;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Filters;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.CardSelection
{
    public class GeneralCardFilter : ACardSelectionFilter
    {
        private readonly Predicate<Card> _isValid;

        public GeneralCardFilter(IEnumerable<Card> cards, Predicate<Card> isValid)
        {
            _cards = cards.ToList();
            _isValid = isValid;
        }

        public override bool IsValid(Card card)
        {
            return _isValid(card);
        }
    }
}
