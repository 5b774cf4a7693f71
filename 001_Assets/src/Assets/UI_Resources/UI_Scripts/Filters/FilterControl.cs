/*
 * Hosts one filter prefab inside FilterContainer and ties it to a text search field. Setup must
 * come before Filter and ResetEverything, which use the filter it creates; Filter hands the
 * current search text and the objects to that filter.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Filters
{
    public class FilterControl : MonoBehaviour
    {
        [Header("Prefabs")] public GameObject FilterGroupPrefab;
        public GameObject IntegerTogglePrefab;

        [Header("Filtering")] public TMP_InputField SearchField;
        public RectTransform FilterContainer;
        public Button ResetButton;

        private AFilter _filter;

        public void Setup(GameObject aFilterPrefab, Action<bool> onFilterClicked, Action<string> onInputChanged)
        {
            ClearFilters();

            var filter = CreateFilter(aFilterPrefab, onFilterClicked);
            _filter = filter;

            // Listeners are removed before the text is cleared and added back after, so the
            // clearing reaches neither the old callback nor the new one.
            SearchField.onValueChanged.RemoveAllListeners();
            SearchField.text = string.Empty;
            SearchField.onValueChanged.AddListener(res => onInputChanged(res));
        }

        public IEnumerable<object> Filter(IEnumerable<object> objects)
        {
            var filterString = SearchField.text;
            var result = _filter.Filter(filterString, objects);
            return result;
        }

        /// <summary>
        /// Resets inputs from filter inputfield and checkboxes
        /// </summary>
        public void ResetEverything()
        {
            SearchField.text = string.Empty;
            // Checkbox state is reset by the filter itself, and nothing here runs the filtering
            // again.
            _filter.ResetEverything();
        }

        public AFilter CreateFilter(GameObject filterPrefab, Action<bool> onFilterClicked)
        {
            var obj    = Instantiate(filterPrefab);
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position.
            obj.transform.SetParent(FilterContainer, false);
            var filter = obj.GetComponent<AFilter>();
            filter.SetupFilters(FilterGroupPrefab, IntegerTogglePrefab, onFilterClicked);

            return filter;
        }

        public void ClearFilters()
        {
			foreach (Transform child in FilterContainer)
                Destroy(child.gameObject);
        }
    }
}
