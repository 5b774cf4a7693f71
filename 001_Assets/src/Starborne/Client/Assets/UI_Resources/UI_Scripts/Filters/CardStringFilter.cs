/*
 * Searches cards by text, ignoring case: the search text is lowercased once, then each card is
 * kept if its name, any trait, any effect's description or details, or its details text contains
 * it. Checking stops at the first match, so a card is added at most once, and the result is an
 * eagerly built list in input order.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes.Cards;
using Prosper.Client.Localization;
using Prosper.Localization;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Filters
{
  public class CardStringFilter : AStringFilter<Card>
  {
    public override IEnumerable<Card> FilterByString(IEnumerable<Card> items, string filterString)
    {
      filterString = filterString.ToLower();
      var results = new List<Card>();
      foreach (var currentItem in items)
      {
        // Name, effects and details text come from the object returned by Card(), while traits are
        // read from the card itself.
        var cardObj = currentItem.Card();

        if (cardObj.Name.ToLower().Contains(filterString))
        {
          results.Add(currentItem);
          continue;
        }

        bool Checker(string trait) { return trait.ToLower().Contains(filterString); }
        if (currentItem.Traits.Any(Checker))
        {
          results.Add(currentItem);
          continue;
        }

        bool EffectChecker(CardInfo.EffectInfo effectInfo) { 
          return effectInfo.Description.ToLower().Contains(filterString) 
          || effectInfo.Details.ToLower().Contains(filterString); 
        }

        if (cardObj.Effects.Any(EffectChecker))
        {
          results.Add(currentItem);
          continue;
        }

        if (cardObj.DetailsText.ToLower().Contains(filterString))
        {
          results.Add(currentItem);
          continue;
        }
      }
      return results;
    }
  }
}
