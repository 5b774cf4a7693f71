/*
 * Creates navigation toggles from a prefab under a container and puts each one in a single toggle
 * group that Awake configures so exactly one toggle stays selected.
 */
using Assets.Code.Components.Interface;
using UnityEngine;
using UnityEngine.UI;
// ReSharper disable once CheckNamespace

namespace Assets.UI_Resources.UI_Scripts.Controls
{
    public class NavigationControl : ViewElement
    {
        public GameObject NavigationItemPrefab;

        public ToggleGroupCustom NavigationToggleGroup;

        public RectTransform NavigationItemContainer;

        private void Awake()
        {
            NavigationToggleGroup.allowMultipleSelection = false; // always one toggle being selected
            NavigationToggleGroup.allowSwitchOff = false; // always one toggle being selected
        }

        public ToggleCustom CreateNavigationToggle()
        {
            var item = Instantiate(NavigationItemPrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            item.transform.SetParent(NavigationItemContainer, false);

            var toggle = item.GetComponent<ToggleCustom>();
            NavigationToggleGroup.RegisterToggle(toggle);
            toggle.group = NavigationToggleGroup;
            return toggle;
        }
    }
}
