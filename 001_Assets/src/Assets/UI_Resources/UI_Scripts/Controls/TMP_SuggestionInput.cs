using System;
using System.Collections.Generic;
using Assets.UI_Resources.UI_Scripts.Controls.Autocorrect.Suggestion;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Controls
{
    /// <summary>The Input field component manages filtering strings</summary>
    public class TMP_SuggestionInput : MonoBehaviour
    {
        //Editor Fields
        /// <summary>Contains the logic for one suggestion</summary>
        public GameObject SuggestionItemPrefab;
        /// <summary>The parent container</summary>
        public RectTransform SuggestionContainer;
        /// <summary>Maximum number of suggestions to provide</summary>
        public int MaxSuggestionCount;

        /// <summary>A list of strings</summary>
        private List<string> _strings;

        /// <summary>Our input field component</summary>
        public TMP_InputField InputField;

        /// <summary>Clears the suggestions on start.</summary>
        private void Start()
        {
            Clear();
        }

        /// <summary>Our set strings method for storing a suggestion list</summary>
        public void SetStrings(IEnumerable<string> strings)
        {
            // The strings are copied, so later changes to the passed collection don't alter the
            // suggestions.
            _strings = strings.ToList();
        }

        /// <summary>Called whenever our input field text changes</summary>
        public void OnInputFieldValueChanged(string value)
        {
            Clear();

            // An empty input shows no suggestions and only clears the old ones.
            if (_strings == null || _strings.Count == 0 || value.Length == 0)
            {
                return;
            }

            // This is a case-insensitive substring match kept in list order, taking the first
            // MaxSuggestionCount, so "ar" matches "Starborne". A count of 0 shows none.
            var suggestions = _strings.FindAll(s => s.ToLower().Contains(value.ToLower())).Take(MaxSuggestionCount);

            foreach (var suggestion in suggestions)
            {
                // Each item is a fresh instance, so its button carries exactly one listener.
                var go = Instantiate(SuggestionItemPrefab);
                go.transform.SetParent(SuggestionContainer, false);

                var item = go.GetComponent<StringSuggestionItem>();
                item.Setup(suggestion, SetInputValue);
            }
        }

        /// <summary>Clears the suggestion container</summary>
        public void Clear()
        {
            // Destroy is deferred to the end of the frame, so the children don't change during
            // this loop.
            foreach (RectTransform child in SuggestionContainer)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>Sets the input field value</summary>
        /// <param name="value">The string to set as the input field value</param>
        public void SetInputValue(string value)
        {
            InputField.text = value;
            Clear();
        }
    }
}
