/*
 * Builds the card inventory's filter panel as toggle groups and narrows a card list by whichever
 * toggles are on. SetupFilters must run first. It clears any old groups, then creates groups for
 * attachment group, card type, assignment slot, rarity, ship type and a single show-all toggle,
 * storing each in a field. Filter reads those fields on each call and turns each group's active
 * toggles into a set of enum values. It chains one LINQ condition per non-empty set and finishes
 * with the free-text CardStringFilter. ResetEverything and ClearFilters work on the same fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.Localization;
using DravaRix;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Filters;
using Starborne.GameRules.Units;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Filters
{
  public class CardInventoryFilters : AFilter
  {
    private readonly CardStringFilter _stringFilter = new CardStringFilter();

    private FilterGroup _cardAttachmentGroup;
    private FilterGroup _cardTypeGroup;
    private FilterGroup _cardAssignmentGroup;
    private FilterGroup _rarityGroup;
    private FilterGroup _shipTypes;
    private FilterGroup _showCardsNotOwned;

    /// <summary>
    /// Only these card types are offered in the Type group, and the show-all option loads cards of
    /// only these types.
    /// </summary>
    private readonly CardType[] _relevantTypes = {
      CardType.Ability,
      CardType.Spellship
    };

    /// <summary>
    /// Switches every toggle off without rebuilding any group; the fields are dereferenced
    /// unguarded, so SetupFilters must have run first.
    /// </summary>
    public override void ResetEverything()
    {
      _cardAttachmentGroup.ToggleGroup.SetAllTogglesOff();
      _cardTypeGroup.ToggleGroup.SetAllTogglesOff();
      _cardAssignmentGroup.ToggleGroup.SetAllTogglesOff();
      _rarityGroup.ToggleGroup.SetAllTogglesOff();
      _shipTypes.ToggleGroup.SetAllTogglesOff();
      _showCardsNotOwned.ToggleGroup.SetAllTogglesOff();
    }

    public override IEnumerable<object> Filter(string filterString, IEnumerable<object> objects)
    {
      var items = objects.OfType<Card>();
      // Within one group the selected values are alternatives checked by set lookup, while each
      // non-empty group adds another Where, so groups combine as AND; a group with nothing
      // selected restricts nothing.
      var groups =
        new HashSet<CardAttachmentGroup>(_cardAttachmentGroup.ToggleGroup.ActiveToggles()
          .Select(x => (CardAttachmentGroup)x.GetComponent<IntegerToggle>().Value).ToArray());

      var types =
        new HashSet<CardType>(_cardTypeGroup.ToggleGroup.ActiveToggles()
          .Select(x => (CardType)x.GetComponent<IntegerToggle>().Value).ToArray());
      var assignments =
        new HashSet<CardSlotIndex>(_cardAssignmentGroup.ToggleGroup.ActiveToggles()
          .Select(x => (CardSlotIndex)x.GetComponent<IntegerToggle>().Value).ToArray());
      var rarities =
        new HashSet<CardRarity>(
          _rarityGroup.ToggleGroup.ActiveToggles().Select(x => (CardRarity)x.GetComponent<IntegerToggle>().Value));

      // Ship type toggle values were stored as byte in SetupFilters, hence the cast through byte
      // back to UnitType.
      var shipTypes = new HashSet<UnitType>(
        _shipTypes.ToggleGroup.ActiveToggles().Select(x => (UnitType)(byte)x.GetComponent<IntegerToggle>().Value));

      // The show-all toggle's value is ignored; if it is on at all, the passed-in cards are
      // replaced by all Ability and Spellship cards from CardHandler before any other condition
      // applies.
      var getAllCards = _showCardsNotOwned.ToggleGroup.ActiveToggles().Any();
      if (getAllCards)
      {
        items = CardHandler.GetCardsOfTypes(_relevantTypes);
      }

      if (!groups.IsEmpty())
      {
        items = items.Where(card => groups.Contains(card.AttachmentGroup));
      }

      if (!types.IsEmpty())
      {
        items = items.Where(card => types.Contains(card.Type));
      }

      if (!assignments.IsEmpty())
      {
        // A card passes if any of its assignment types is selected; a card whose list is null is
        // excluded.
        items = items.Where(card => card.AssignmentTypes != null && card.AssignmentTypes.Any(cardAssignType => assignments.Contains(cardAssignType)));
      }

      if (!rarities.IsEmpty())
      {
        items = items.Where(card => rarities.Contains(card.Rarity));
      }

      if (!shipTypes.IsEmpty())
      {
        // Two conditions apply: a selected type must be a subtype of some effect's target, and if
        // the card has AllowedShipTypes restrictions, at least one selected type must appear among
        // them; for example, with two types selected, a card without such restrictions is judged
        // by its effects alone.
        items = items.Where(card => card.Effects.Any(eff => shipTypes.Any(type => type.IsSubTypeOf(eff.Target))));

        items = items.Where(
          card => !card.Restrictions.OfType<AllowedShipTypes>().Any() || shipTypes.Overlaps(
                    card.Restrictions.OfType<AllowedShipTypes>().SelectMany(ast => ast.Types)
                  )
        );
      }

      // An empty string skips text matching; up to here the Where chain is lazy, and the string
      // filter, when used, enumerates it.
      if (filterString.Length > 0)
      {
        items = _stringFilter.FilterByString(items, filterString);
      }

      return items.Cast<object>();
    }

    public override void SetupFilters(GameObject filterGroupPrefab, GameObject integerTogglePrefab, Action<bool> onToggleClicked)
    {
      // Clearing first keeps a repeated setup from stacking duplicate groups.
      ClearFilters();

      //card attachment
      _cardAttachmentGroup = CreateFilterGroup(filterGroupPrefab, "Card Group");
      // Core is left out of the attachment choices.
      var groups = EnumHelper.GetValues<CardAttachmentGroup>().Where(x => x != CardAttachmentGroup.Core);
      var groupOptions = groups.Select(x => new FilterToggleEntry { Label = x.ToString().SplitCamelCase(), Value = (int)x }).OrderBy(x => x.Label);
      PopulateFilterGroup(groupOptions, integerTogglePrefab, _cardAttachmentGroup, onToggleClicked);

      //card type
      _cardTypeGroup = CreateFilterGroup(filterGroupPrefab, "Type");
      var typeOptions = _relevantTypes.Select(x => new FilterToggleEntry { Label = x.ToString().SplitCamelCase(), Value = (int)x }).OrderBy(x => x.Label);
      PopulateFilterGroup(typeOptions, integerTogglePrefab, _cardTypeGroup, onToggleClicked);

      //card assignment
      _cardAssignmentGroup = CreateFilterGroup(filterGroupPrefab, "Attachment Type");
      var assignmentOptions = CardHandler.GetTypeAssignmentTypes(_relevantTypes);
      // Assignment toggles are ordered by numeric slot value, unlike the label-sorted groups, and
      // rarity below keeps enum order.
      var assignmentToggleOptions = assignmentOptions.Select(x => new FilterToggleEntry { Label = x.ToString().SplitCamelCase(), Value = (int)x }).OrderBy(x => x.Value);
      PopulateFilterGroup(assignmentToggleOptions, integerTogglePrefab, _cardAssignmentGroup, onToggleClicked);

      //card rarity
      _rarityGroup = CreateFilterGroup(filterGroupPrefab, "Rarity");
      var rarityOptions = EnumHelper.GetValues<CardRarity>();
      var rarityToggleOptions = rarityOptions.Select(x => new FilterToggleEntry { Label = x.ToString().SplitCamelCase(), Value = (int)x });
      PopulateFilterGroup(rarityToggleOptions, integerTogglePrefab, _rarityGroup, onToggleClicked);

      //ShipType
      _shipTypes = CreateFilterGroup(filterGroupPrefab, "Ship Type");
      // Only unit types that have a definition marked Producible get a toggle, labelled and sorted
      // by ship class name.
      var unitTypes = EnumHelper.GetValues<UnitType>()
        .Where(type => UnitRules.GetDefinition(type) != null && UnitRules.GetDefinition(type).Producible);
      var shipTypeOptions =
        unitTypes.Select(x => new FilterToggleEntry { Label = x.ShipClass().ClassName, Value = (byte)x }).OrderBy(x => x.Label);
      PopulateFilterGroup(shipTypeOptions, integerTogglePrefab, _shipTypes, onToggleClicked);

      // An untitled group holding the one show-all toggle, whose value 0 is never read.
      _showCardsNotOwned = CreateFilterGroup(filterGroupPrefab, string.Empty);
      CreateToggle(integerTogglePrefab, _showCardsNotOwned, "Show all cards", 0, onToggleClicked);
    }

    /// <summary>
    /// Each group is destroyed along with its toggles; the null checks let this run before the
    /// first SetupFilters call.
    /// </summary>
    public override void ClearFilters()
    {
      if (_cardAttachmentGroup != null)
      {
        foreach (Transform child in _cardAttachmentGroup.transform)
        {
          Destroy(child.gameObject);
        }
        Destroy(_cardAttachmentGroup.gameObject);
      }

      if (_cardTypeGroup != null)
      {
        foreach (Transform child in _cardTypeGroup.transform)
        {
          Destroy(child.gameObject);
        }
        Destroy(_cardTypeGroup.gameObject);
      }

      if (_cardAssignmentGroup != null)
      {
        foreach (Transform child in _cardAssignmentGroup.transform)
        {
          Destroy(child.gameObject);
        }
        Destroy(_cardAssignmentGroup.gameObject);
      }

      if (_rarityGroup != null)
      {
        foreach (Transform child in _rarityGroup.transform)
        {
          Destroy(child.gameObject);
        }
        Destroy(_rarityGroup.gameObject);
      }

      if (_showCardsNotOwned != null)
      {
        foreach (Transform child in _showCardsNotOwned.transform)
        {
          Destroy(child.gameObject);
        }
        Destroy(_showCardsNotOwned.gameObject);
      }

      if (_shipTypes != null)
      {
        foreach (Transform child in _shipTypes.transform)
        {
          Destroy(child.gameObject);
        }
        Destroy(_shipTypes.gameObject);
      }
    }
  }
}
