/*
 * Builds the inventory screen's filter panel for commodity and module cards and applies it to a
 * card list. SetupFilters must run first: it creates the type, category and rarity toggle groups
 * plus a single show-all toggle, and stores each toggle's enum as an int, which Filter casts back
 * when it reads the active toggles. Filter narrows the cards one group at a time, while
 * ResetEverything and ClearFilters switch off or destroy the groups that SetupFilters made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes.Cards;
using DravaRix;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Filters;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Filters
{
    public class CommodityInventoryFilters : AFilter
    {
        private FilterGroup _cardTypeGroup;
        private FilterGroup _cardCategoryGroup;
        private FilterGroup _rarityGroup;

        /// <summary>
        /// Holds one toggle, and Filter checks only whether it is on, never its value.
        /// </summary>
        private FilterGroup _showCardsNotOwned;
        
        private readonly CardStringFilter _stringFilter = new CardStringFilter();

        /// <summary>
        /// Drives both the type toggles and the category lookup in SetupFilters; Filter names the
        /// same two types again when it fetches cards from CardHandler.
        /// </summary>
        private readonly CardType[] _relevantTypes = {CardType.COMMODITY, CardType.MODULE};

        public override void ResetEverything()
        {
            // Only switches toggles off, and needs SetupFilters to have run, since the groups are
            // null before that.
            _cardTypeGroup.ToggleGroup.SetAllTogglesOff();
            _cardCategoryGroup.ToggleGroup.SetAllTogglesOff();
            _rarityGroup.ToggleGroup.SetAllTogglesOff();
            _showCardsNotOwned.ToggleGroup.SetAllTogglesOff();
        }

        public override IEnumerable<object> Filter(string filterString, IEnumerable<object> objects)
        {
            // Objects that are not cards are dropped here, so they never appear in the result.
            var cards = objects.OfType<Card>();

            // The toggle selections are copied into sets now, while the Where clauses below run
            // lazily when the caller enumerates the result.
            var types           = new HashSet<CardType>(_cardTypeGroup.ToggleGroup.ActiveToggles().Select(x => (CardType) x.GetComponent<IntegerToggle>().Value).ToArray());
            var categories      = new HashSet<CardCategory>(_cardCategoryGroup.ToggleGroup.ActiveToggles().Select(x => (CardCategory) x.GetComponent<IntegerToggle>().Value));
            var rarities        = new HashSet<CardRarity>(_rarityGroup.ToggleGroup.ActiveToggles().Select(x => (CardRarity) x.GetComponent<IntegerToggle>().Value));
            var showCardsNotOwned = _showCardsNotOwned.ToggleGroup.ActiveToggles().Any();

            if (showCardsNotOwned)
            {
                // The incoming objects are discarded and the cards of the two types come from
                // CardHandler instead; the type, category, rarity and text filters still apply to
                // them.
                cards = CardHandler.GetCardsOfTypes(CardType.COMMODITY, CardType.MODULE);
            }

            // An empty selection means no restriction; otherwise a card must match one selected
            // value in every non-empty group. For example, with types {MODULE}, some rarities
            // chosen and no categories, only modules of a chosen rarity in any category remain.
            if (!types.IsEmpty())
            {
                cards = cards.Where(card => types.Contains(card.Type));
            }

            if (!categories.IsEmpty())
            {
                cards = cards.Where(card => categories.Contains(card.Category));
            }

            if (!rarities.IsEmpty())
            {
                cards = cards.Where(card => rarities.Contains(card.Rarity));
            }

            // An empty search string skips text matching.
            if (filterString.Length > 0)
            {
                cards = _stringFilter.FilterByString(cards, filterString);
            }

            return cards.Cast<object>();
        }

        public override void SetupFilters(GameObject filterGroupPrefab, GameObject integerTogglePrefab, Action<bool> onToggleClicked)
        {
            // Removes the groups from an earlier call, so repeated setup doesn't stack duplicate
            // groups.
            ClearFilters();

            // CardType
            _cardTypeGroup = CreateFilterGroup(filterGroupPrefab, "Type");
            var types = _relevantTypes
                .Select(x => new FilterToggleEntry { Label = x.ToString().SplitCamelCase(), Value = (int) x })
                .OrderBy(x => x.Label);
            PopulateFilterGroup(types, integerTogglePrefab, _cardTypeGroup, onToggleClicked);

            // CardCategory
            _cardCategoryGroup = CreateFilterGroup(filterGroupPrefab, "Category");
            var categories     = CardHandler.GetTypeCategories(_relevantTypes);
            types = categories
                .Select(x => new FilterToggleEntry {Label = x.ToString().SplitCamelCase(), Value = (int) x})
                .OrderBy(x => x.Value);
            PopulateFilterGroup(types, integerTogglePrefab, _cardCategoryGroup, onToggleClicked);

            // CardRarity
            _rarityGroup = CreateFilterGroup(filterGroupPrefab, "Rarity");
            var rarities = EnumHelper.GetValues<CardRarity>();
            types = rarities
                .Select(x => new FilterToggleEntry {Label = x.ToString().SplitCamelCase(), Value = (int) x})
                .OrderBy(x => x.Value);
            PopulateFilterGroup(types, integerTogglePrefab, _rarityGroup, onToggleClicked);

            // Toggle should show all card available, including cards not in the inventory
            _showCardsNotOwned = CreateFilterGroup(filterGroupPrefab, string.Empty);
            CreateToggle(integerTogglePrefab, _showCardsNotOwned, "Show all cards", 0, onToggleClicked);
        }

        public override void ClearFilters()
        {
            // The null checks let this run before SetupFilters; each group's toggles are
            // destroyed, then the group object itself.
            if (_cardTypeGroup != null)
            {
                foreach (Transform child in _cardTypeGroup.transform)
                {
                    Destroy(child.gameObject);
                }

                Destroy(_cardTypeGroup.gameObject);
            }

            if (_cardCategoryGroup != null)
            {
                foreach (Transform child in _cardCategoryGroup.transform)
                {
                    Destroy(child.gameObject);
                }

                Destroy(_cardCategoryGroup.gameObject);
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
        }
    }
}
