using System;
using System.Collections;
using TMPro;
using UnityEngine;
// ReSharper disable once CheckNamespace

namespace Assets.UI_Resources.UI_Scripts.Controls
{
    public class TMP_InputNumberRestriction : MonoBehaviour
    {
        public int MinimumValue;
        public int MaximumValue;
        public bool AllowEmptyString;

        /// <summary>
        /// Intended as an input field value-changed handler. It throws if the field is not an
        /// integer field, if the range is inverted, or if the text cannot be parsed.
        /// </summary>
        public void OnValueChanged(TMP_InputField inputField)
        {
            if (inputField.contentType != TMP_InputField.ContentType.IntegerNumber)
                throw new ArgumentException("Input field does not have its Content Type set to " +
                                            TMP_InputField.ContentType.IntegerNumber);

            if (MaximumValue < MinimumValue)
                throw new ArgumentException("MinimumValue is greater than MaximumValue! This should not happen.");

            var clampedString = GetClampedString(inputField.text);

            if (clampedString.Equals(inputField.text))
                return;

            // With AllowEmptyString, a cleared field stays empty and is not replaced by the
            // minimum.
            if (AllowEmptyString && inputField.text.Length == 0)
                return;

            inputField.text = clampedString;

            // Coroutines cannot start on an inactive object, so the caret move is skipped then.
            if (isActiveAndEnabled) StartCoroutine(MoveTextEnd_NextFrame(inputField));
        }

        /// <summary>
        /// Moves text caret to the end of the text (1 frame later), in case we need to clamp further after we modify the text.
        /// This silliness is required because unity input fields Lerp the text so that string changes happen over multiple frames
        /// and they do not immediately reflect as the number. 
        ///
        /// If you mean to use this in your own code, change yield statement to execute at the end of your update loop.
        /// </summary>
        /// <param name="inputField">InputField you are modifying</param>
        /// <returns></returns>
        private IEnumerator MoveTextEnd_NextFrame(TMP_InputField inputField)
        {
            yield return 0;
            inputField.MoveTextEnd(false);
        }
        private string GetClampedString(string text)
        {
            // Empty text maps to MinimumValue.
            if (text.Length == 0)
                return MinimumValue.ToString(); // return end of current range as a string

            // A lone minus sign, or a value past the int range, fails to parse and throws.
            if (!int.TryParse(text, out var parsedInt))
                throw new ArgumentException($"Could not parse {text} to integer");

            // clamp value between min & max
            return Mathf.Clamp(parsedInt, MinimumValue, MaximumValue).ToString();
        }
    }
}
