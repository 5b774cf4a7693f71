/*
 * Base for card list filters. A subclass fills _cards and defines IsValid. CardCount counts the
 * valid cards. Filter narrows the list by a search string and orders the result by validity. When
 * fulfilledRequirements is set, it also drops invalid cards. The result is produced lazily, so
 * IsValid runs as it is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes.Cards;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Filters;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.CardSelection
{
    public abstract class ACardSelectionFilter
    {
        protected readonly CardStringFilter _stringFilter = new CardStringFilter();
        protected List<Card> _cards = new List<Card>();

        public abstract bool IsValid(Card card);

        protected ACardSelectionFilter()
        {
        }

        public int CardCount => _cards.Count(IsValid);

        public virtual IEnumerable<Card> Filter(string filterString, bool fulfilledRequirements)
        {
            // OrderBy on a bool puts false before true, so invalid cards come first and valid ones
            // after; order within each group is kept.
            var cards = _stringFilter.FilterByString(_cards, filterString).OrderBy(IsValid);

            foreach (var card in cards)
            {
                var show = true;

                var unlocked = IsValid(card);

                if (fulfilledRequirements && !unlocked)
                {
                    show = false;
                }

                if (show)
                    yield return card;
            }
        }
    }
}
