/*
 * Filter panel for cache items with a Type group and a Rarity group, one toggle per enum value.
 * SetupFilters clears any earlier groups and rebuilds both. Filter keeps the ACache items whose
 * type or rarity name contains the search text, ignoring case, and whose type and rarity are among
 * the toggles that are on. Filter and ResetEverything read both groups, so SetupFilters must run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRix;
using Starborne.Commons.Entities.Caches;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Filters {
    
    
    
    public class CacheInventoryFilters : AFilter {
        

        private FilterGroup _typeGroup;
        private FilterGroup _rarityGroup;

        
        public CacheInventoryFilters() { }

        public override void ResetEverything ()
        {
            _typeGroup.ToggleGroup.SetAllTogglesOff();
            _rarityGroup.ToggleGroup.SetAllTogglesOff();
        }

        public override IEnumerable<object> Filter (string filterString, IEnumerable<object> objects)
        {
            // OfType drops every item that is not an ACache, including nulls.
            var activeCaches = objects.OfType<ACache>();

            // Toggle values were stored as (int) of the enum in SetupFilters; casting back through
            // byte recovers it, e.g. a value of 2 selects CacheType 2.
            var types = new HashSet<CacheType>(_typeGroup.ToggleGroup.ActiveToggles().Select(x => (CacheType) (byte) x.GetComponent<IntegerToggle>().Value));
            var rarities = new HashSet<CacheRarity>(_rarityGroup.ToggleGroup.ActiveToggles().Select(x => (CacheRarity) (byte) x.GetComponent<IntegerToggle>().Value));

            // An empty string skips text matching; "Ra" becomes "ra" and keeps a cache whose type
            // or rarity name contains "ra" in any case.
            if (filterString.Length > 0) {
                activeCaches = activeCaches.Where(x => x.CacheType.ToString().ToLower().Contains(filterString.ToLower()) || x.CacheRarity.ToString().ToLower().Contains(filterString.ToLower()));
            }

            // An empty selection means no restriction; within a group any selected value passes,
            // and across groups both conditions must hold.
            if (!types.IsEmpty()) {
                activeCaches = activeCaches.Where(cache => types.Contains(cache.CacheType));
            }

            if (!rarities.IsEmpty()) {
                activeCaches = activeCaches.Where(cache => rarities.Contains(cache.CacheRarity));
            }
            
            
            // The Where clauses are deferred, so objects is enumerated only when the result is,
            // but the selected sets are already fixed here.
            return activeCaches.Cast<object>();
            
        }
        
        
        
        public override void SetupFilters (GameObject filterGroupPrefab, GameObject integerTogglePrefab, Action<bool> onToggleClicked)
        {
            ClearFilters();

            
             _typeGroup = CreateFilterGroup(filterGroupPrefab, "Type");


            // Type toggles are ordered alphabetically by their split label.
            var types = DravaRix.EnumHelper.GetValues<CacheType>().Select(x => new FilterToggleEntry {
                Label = x.ToString().SplitCamelCase(),
                Value = (int) x
            }).OrderBy(x => x.Label);
            
            PopulateFilterGroup(types, integerTogglePrefab, _typeGroup,onToggleClicked);
            
            

             _rarityGroup = CreateFilterGroup(filterGroupPrefab, "Rarity");
             
             // Rarity toggles are ordered by numeric value rather than by label.
             var rarities = DravaRix.EnumHelper.GetValues<CacheRarity>().Select(x => new FilterToggleEntry {
                Label = x.ToString().SplitCamelCase(),
                Value = (int) x
            }).OrderBy(x => x.Value);
            
            PopulateFilterGroup(rarities, integerTogglePrefab, _rarityGroup, onToggleClicked);
            

        }
        
        
        
        /// <summary>
        /// Destroy takes effect at the end of the frame, so the old groups linger until then even
        /// while SetupFilters creates new ones.
        /// </summary>
        public override void ClearFilters ()
        {
            if (_typeGroup != null) {
                foreach(Transform child in _typeGroup.transform)
                    Destroy(child.gameObject);
               
                Destroy(_typeGroup.gameObject);
            }

            if (_rarityGroup != null) {
                foreach(Transform child in _rarityGroup.transform)
                    Destroy(child.gameObject);
                
                Destroy(_rarityGroup.gameObject);
            }
        }
	}
}
