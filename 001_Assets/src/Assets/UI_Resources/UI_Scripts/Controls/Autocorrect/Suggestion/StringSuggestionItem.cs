using System;
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Controls.Autocorrect.Suggestion
{
    /// <summary>A UI Element that can be clicked as a suggestion</summary>
    public class StringSuggestionItem : ViewElementFade
    {
        //Editor Fields
        /// <summary>The suggestion text</summary>
        public TextMeshProUGUI SuggestionText;
        /// <summary>Takes in the suggestion</summary>
        public Button ItemButton;

        /// <summary>Sets up the component</summary>
        public void Setup(string value, Action<string> buttonAction = null)
        {
            SuggestionText.text = value;

            if (buttonAction != null)
            {
                // Listeners accumulate, so calling Setup twice on one item runs the action twice
                // per click. The lambda captures this value.
                ItemButton.onClick.AddListener(() => buttonAction(value));
            }
        }
    }
}
