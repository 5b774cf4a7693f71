/*
 * Base MonoBehaviour for filter panels that build groups of integer-valued toggles under this
 * object and filter a list of objects by a search string and the toggles that are on.
 * CreateFilterGroup instantiates a group prefab as a child, names it and sets it up.
 * PopulateFilterGroup then passes each entry to CreateToggle, which instantiates a toggle inside
 * the group, starts it off and wires it to the group's ToggleGroup and the given callback.
 */
using System;
using System.Collections.Generic;
using DravaRix;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Filters {
    
    public abstract class AFilter : MonoBehaviour {

        public abstract IEnumerable<object> Filter(string filterString, IEnumerable<object> objects);

        public abstract void SetupFilters (GameObject filterGroupPrefab, GameObject integerTogglePrefab, Action<bool> onToggleClicked);
        
        public abstract void ClearFilters();

        public abstract void ResetEverything ();
        
        protected AFilter() { }
        
        
        public FilterGroup CreateFilterGroup (GameObject groupPrefab, string groupLabel)
        {
            var typeGroupGo = Instantiate(groupPrefab);
            // worldPositionStays false keeps the prefab's local layout relative to this panel.
            typeGroupGo.transform.SetParent(transform,false);
            typeGroupGo.name = groupLabel + " Filter";
            
            var filterGroup = typeGroupGo.GetComponent<FilterGroup>();
            filterGroup.Setup(groupLabel);

            return filterGroup;
        }



        /// <summary>
        /// Virtual so subclasses can change how toggles are built; PopulateFilterGroup always calls
        /// through it.
        /// </summary>
        public virtual void CreateToggle (GameObject prefabItem, FilterGroup filterGroup, string label, int value, Action<bool> onToggleChanged)
        {
            var go = Instantiate(prefabItem);
            go.transform.SetParent(filterGroup.transform,false);
            
            var toggleElement = go.GetComponent<IntegerToggle>();
            toggleElement.Label.text = label;
            toggleElement.Value = value;
            toggleElement.IsOn = false;
            toggleElement.Group = filterGroup.ToggleGroup;
            // The same delegate is added to every toggle and receives only the new on/off state,
            // not which toggle changed.
            toggleElement.Toggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(onToggleChanged));

            // Registration lets ActiveToggles report this toggle later, which is how subclasses
            // read the selected values.
            filterGroup.ToggleGroup.RegisterToggle(toggleElement.Toggle);
        }



        public void PopulateFilterGroup (IEnumerable<FilterToggleEntry> entries, GameObject prefabItem, FilterGroup filterGroup, Action<bool> onToggleChanged)
        {
            foreach (var entry in entries) {
                
                CreateToggle(prefabItem,
                             filterGroup,
                             entry.Label,
                             entry.Value,
                             onToggleChanged);
            }
        }

    }
}
