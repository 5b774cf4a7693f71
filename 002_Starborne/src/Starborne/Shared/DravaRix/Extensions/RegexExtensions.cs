/*
 * Splices literal replacement text into strings at regex match positions, with no group
 * substitution.
 */
namespace Starborne.Shared.DravaRix.Extensions
{
    using System;
    using System.Text.RegularExpressions;

    public static class RegexExtensions
    {
        public static string Replace(this MatchCollection matches, string source, string replacement)
        {
            int lengthShift = 0;
            foreach (Match match in matches)
            {
                source = match.Replace(source, replacement, lengthShift);
                // Shifts later matches by the size change of earlier ones: for "a1b22c" with
                // matches "1" and "22" and replacement "XYZ", the shift becomes 2 and the result
                // is "aXYZbXYZc".
                lengthShift += replacement.Length - match.Length;
            }

            return source;
        }

        public static string Replace(this Match match, string source, string replacement, int lengthShift = 0)
        {
            // Match positions refer to the unedited string, and lengthShift maps them into the
            // already edited source.
            return string.Concat(source.Substring(0, match.Index + lengthShift),
                replacement,
                source.Substring(match.Index + match.Length + lengthShift));
        }
    }
}
