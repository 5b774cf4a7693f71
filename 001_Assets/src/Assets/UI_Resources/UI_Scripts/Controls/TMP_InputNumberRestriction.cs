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
        /// integer field or if the range is inverted.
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

            // A lone minus sign is kept until more input arrives; a value past the int range
            // maps to the nearer end of the current range.
            if (!int.TryParse(text, out var parsedInt))
            {
                if (text == "-")
                    return text;
                return (text[0] == '-' ? MinimumValue : MaximumValue).ToString();
            }

            // clamp value between min & max
            return Mathf.Clamp(parsedInt, MinimumValue, MaximumValue).ToString();
        }
    }
}
