/*
 * String extensions that look a key up in Localization for the fixed language "en", and expand
 * {{subkey}} placeholders in text into their own localized strings. Both public lookups throw when
 * the Localization instance is missing.
 */
using System;
using System.Text.RegularExpressions;
using Google2u;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts
{
    public class UI_Localization : MonoBehaviour
    {
        public const string Language = "en";
    }

    public static class Extensions
    {
        /// <summary>
        /// With parseSubKeys the looked-up string is passed once through LocalizeKeys, so
        /// placeholders inside the substituted text are not expanded.
        /// </summary>
        public static string Loc(this string key, bool parseSubKeys = false)
        {
            if (Localization.Instance == null)
            {
                throw new NullReferenceException("Localization Instance is missing");
            }

            var stringData = GetStringData(key);
            return parseSubKeys ? LocalizeKeys(stringData) : stringData;
        }

        public static string LocalizeKeys(this string text)
        {
            if (Localization.Instance == null)
            {
                throw new NullReferenceException("Localization Instance is missing");
            }

            var input = text;
            // The lazy .*? stops at the first closing braces, so "{{a}} and {{b}}" yields the two
            // keys a and b and not one span.
            const string pattern = @"\{\{(.*?)\}\}";
            return Regex.Replace(input, pattern, Replace);
        }

        private static string GetStringData(string key)
        {
            return Localization.Instance.GetRow(key).GetStringData(UI_Localization.Language);
        }

        private static string Replace(Match match)
        {
            // The trims remove all leading and trailing braces, so "{{name}}" becomes the key
            // "name".
            var subKey = match.Value.TrimStart('{').TrimEnd('}');
            return GetStringData(subKey);
        }

        public static string ToTitleCase(this string stringToConvert)
        {
            // Only the first character is upper-cased and the rest is kept as it is, so "fleet
            // status" becomes "Fleet status"; an empty string comes back unchanged.
            return stringToConvert.Length > 0 ? stringToConvert[0].ToString().ToUpper() + stringToConvert.Substring(1) : stringToConvert;
        }
    }
}
