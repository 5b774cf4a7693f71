using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

#pragma warning disable 1591

namespace DravaRix
{
    /// <summary>
    /// Static Container class for adding extension methods to the <see cref="string"/> class.
    /// </summary>
    public static class XString
    {

        /// <summary>
        /// An importance string.
        /// </summary>
        private const string IMPORTANCE = "#$%&!}{][)( .*+/-_uiaeyohzxqjvswkrdbnmgfcltpUIAEYO9876543210HZXQJVSWKRDBNMGFCLTP";

        private static DateTime _start = DateTime.UtcNow;

        /// <summary>
        /// Creates a new string with a string at an index with a range removed.
        /// </summary>
        public static string Replace(this string input, int index, int length, string replacement)
        {
            StringBuilder s = new StringBuilder();
            s.Append(input.Substring(0, index));
            s.Append(replacement);
            // index + length must not pass the end of input, otherwise Substring throws.
            s.Append(input.Substring(index + length));
            return s.ToString();
        }

        #region Appending routines

        /// <summary>
        /// Appends a string to another string, returning the appended <see cref="StringBuilder"/>
        /// instance. Unlike traditional extension methods, this can be used with any variable type
        /// or a constant.
        /// </summary>
        /// <param name="input">The left hand side of the equation.</param>
        /// <param name="other">The right hand side of the equation, to be appended.</param>
        /// <returns>The converted value.</returns>
        public static StringBuilder Append(this string input, string other)
        {
            // The capacity is twice the combined length, leaving room for further appends on the
            // returned builder.
            return new StringBuilder(input, (input.Length + other.Length) * 2).Append(other);
        }

        /// <summary>
        /// Appends a string to another string, returning the appended <see cref="StringBuilder"/>
        /// instance. Unlike traditional extension methods, this can be used with any variable type
        /// or a constant.
        /// </summary>
        /// <param name="input">The left hand side of the equation.</param>
        /// <param name="other">The right hand side of the equation, to be appended.</param>
        /// <returns>The converted value.</returns>
        public static StringBuilder Append(this string input, int other)
        {
            // 20 extra characters cover the longest int text, including the sign.
            return XStringBuilder.AppendIntFast(new StringBuilder(input, 20 + input.Length * 2), other);
        }

        /// <summary>
        /// Appends a string to another string, returning the appended <see cref="StringBuilder"/>
        /// instance. Unlike traditional extension methods, this can be used with any variable type
        /// or a constant.
        /// </summary>
        /// <param name="input">The left hand side of the equation.</param>
        /// <param name="other">The right hand side of the equation, to be appended.</param>
        /// <returns>The converted value.</returns>
        public static StringBuilder Append(this string input, float other)
        {
            return new StringBuilder(input, 20 + input.Length * 2).Append(other);
        }

        /// <summary>
        /// Appends a string to another string, returning the appended <see cref="StringBuilder"/>
        /// instance. Unlike traditional extension methods, this can be used with any variable type
        /// or a constant.
        /// </summary>
        /// <param name="input">The left hand side of the equation.</param>
        /// <param name="other">The right hand side of the equation, to be appended.</param>
        /// <returns>The converted value.</returns>
        public static StringBuilder Append(this string input, double other)
        {
            return new StringBuilder(input, 20 + input.Length * 2).Append(other);
        }

        /// <summary>
        /// Appends a string to another string, returning the appended <see cref="StringBuilder"/>
        /// instance. Unlike traditional extension methods, this can be used with any variable type
        /// or a constant.
        /// </summary>
        /// <param name="input">The left hand side of the equation.</param>
        /// <param name="other">The right hand side of the equation, to be appended.</param>
        /// <returns>The converted value.</returns>
        public static StringBuilder Append(this string input, char other)
        {
            return new StringBuilder(input, 10 + input.Length * 2).Append(other);
        }

        /// <summary>
        /// Appends a string to another string, returning the appended <see cref="StringBuilder"/>
        /// instance. Unlike traditional extension methods, this can be used with any variable type
        /// or a constant.
        /// </summary>
        /// <param name="input">The left hand side of the equation.</param>
        /// <param name="other">The right hand side of the equation, to be appended.</param>
        /// <returns>The converted value.</returns>
        public static StringBuilder Append(this string input, long other)
        {
            // The 40 extra characters leave room for a long's full text and its sign.
            return XStringBuilder.AppendLongFast(new StringBuilder(input, 40 + input.Length * 2), other);
        }

        /// <summary>
        /// Appends a string to another string, returning the appended <see cref="StringBuilder"/>
        /// instance. Unlike traditional extension methods, this can be used with any variable type
        /// or a constant.
        /// </summary>
        /// <param name="input">The left hand side of the equation.</param>
        /// <param name="other">The right hand side of the equation, to be appended.</param>
        /// <returns>The converted value.</returns>
        public static StringBuilder Append(this string input, byte other)
        {
            return new StringBuilder(input, 16 + input.Length * 2).Append(other);
        }

        /// <summary>
        /// Appends a string to another string, returning the appended <see cref="StringBuilder"/>
        /// instance. Unlike traditional extension methods, this can be used with any variable type
        /// or a constant.
        /// </summary>
        /// <param name="input">The left hand side of the equation.</param>
        /// <param name="other">The right hand side of the equation, to be appended.</param>
        /// <returns>The converted value.</returns>
        public static StringBuilder Append(this string input, bool other)
        {
            return new StringBuilder(input, 16 + input.Length * 2).Append(other);
        }

        /// <summary>
        /// Appends a string to another string, returning the appended <see cref="StringBuilder"/>
        /// instance. Unlike traditional extension methods, this can be used with any variable type
        /// or a constant.
        /// </summary>
        /// <param name="input">The left hand side of the equation.</param>
        /// <param name="other">The right hand side of the equation, to be appended.</param>
        /// <returns>The converted value.</returns>
        public static StringBuilder Append(this string input, object other)
        {
            // A null other throws here before anything is built.
            var otherStr = other.ToString();
            return new StringBuilder(input, (input.Length + otherStr.Length) * 2).Append(otherStr);
        }

        #endregion

        #region Help with grammar

        /// <summary>
        /// Gets the name with a the correct grammatical indefinite article. i.e How many of them are there?
        /// </summary>
        /// <param name="input">The string to add the indefinite article to.</param>
        /// <returns>The string with the indefinite article.</returns>
        public static string WithIndefiniteArticle(this string input)
        {
            // Only lowercase vowels pick "an"; an uppercase first letter always gets "a". Empty
            // input throws because the first character is read.
            switch (input[0])
            {
                case 'a':
                case 'e':
                case 'i':
                case 'o':
                case 'u':
                    return "an " + input;
                default:
                    return "a " + input;
            }
        }

        /// <summary>
        /// Gets the indefinite article. i.e How many of them are there?
        /// </summary>
        /// <param name="input">The string to add the indefinite article to.</param>
        /// <returns>The string with the indefinite article.</returns>
        public static string GetIndefiniteArticle(this string input)
        {
            // This uses the same rule as WithIndefiniteArticle: only a lowercase first vowel gives
            // "an".
            switch (input[0])
            {
                case 'a':
                case 'e':
                case 'i':
                case 'o':
                case 'u':
                    return "an";
                default:
                    return "a";
            }
        }

        /// <summary>
        /// Trims the string so that it can fit in a string of a certain length by putting elipsed between it.
        /// </summary>
        /// <param name="input">The the string to trim up if it is too long.</param>
        /// <param name="maxLength">The maximum length the string should be.</param>
        /// <returns>The string with a length not exceeding maxLength.</returns>
        public static string WithMaxLengthUsingDots(this string input, int maxLength)
        {
            // A null input, or one already within the limit, is returned unchanged.
            if (input == null || input.Length <= maxLength) return input;

            // Small limits get fixed layouts that always keep the first and last characters and
            // fill the middle with as many dots as fit. Negative limits fall through to the
            // default case and return an empty string.
            switch (maxLength)
            {
                case 0:
                    return string.Empty;
                case 1:
                    return input[0].ToString();
                case 2:
                    return new StringBuilder(2)
                        .Append(input[0])
                        .Append(input[input.Length - 1])
                        .ToString();
                case 3:
                    return new StringBuilder(3)
                        .Append(input[0])
                        .Append('.')
                        .Append(input[input.Length - 1])
                        .ToString();
                case 4:
                    return new StringBuilder(4)
                        .Append(input[0])
                        .Append("..")
                        .Append(input[input.Length - 1])
                        .ToString();
                case 5:
                    return new StringBuilder(5)
                        .Append(input[0])
                        .Append("...")
                        .Append(input[input.Length - 1])
                        .ToString();
                default:
                    if (maxLength < 0)
                    {
                        return string.Empty;
                    }
                    var sb = new StringBuilder(maxLength);
                    var lengthHalf = maxLength >> 1;
                    var t = lengthHalf - 1;
                    // The tail length is maxLength - (t + 3), so head plus dots plus tail is
                    // exactly maxLength. For example, with maxLength 10: t = 4, so 4 head
                    // characters, then "...", then the last 3 characters.
                    var startLength = input.Length - (maxLength - (t + 3));
                    sb.Append(input, 0, t)
                        .Append('.', 3)
                        .Append(input, startLength, maxLength - (t + 3));
                    return sb.ToString();
            }
        }

        /// <summary>
        /// Clamps the length of a string.
        /// </summary>
        /// <param name="input">The string to clamp.</param>
        /// <param name="maxLength">The maximum length the string can be.</param>
        /// <returns>The clamped string.</returns>
        public static string WithMaxLength(this string input, int maxLength)
        {
            // The check uses >= instead of >, so a string exactly at the limit still goes through
            // Substring, which returns it unchanged.
            if (input != null && input.Length >= maxLength)
            {
                return input.Substring(0, maxLength);
            }
            return input;
        }

        /// <summary>
        /// Provides a default string if the value provided is null or empty.
        /// </summary>
        /// <param name="input">The string to check.</param>
        /// <param name="fallback">The default string to use if the string is null.</param>
        /// <returns>The string passed in, or the default if the string is null.</returns>
        public static string DefaultTo(this string input, string fallback)
        {
            return string.IsNullOrEmpty(input) ? fallback : input;
        }

        /// <summary>
        /// Prepends a string to the start of the string if it is missing.
        /// </summary>
        /// <param name="input">The the string to prepend to.</param>
        /// <param name="prefix">The prefix to put on the string if missing.</param>
        /// <returns>The string prepended with the original or new copy.</returns>
        public static string PrependIfMissing(this string input, string prefix)
        {
            return input.StartsWith(prefix) ? input : prefix + input;
        }

        /// <summary>
        /// Prepends a char to the start of the string if it is missing.
        /// </summary>
        /// <param name="input">The the string to prepend to.</param>
        /// <param name="prefix">The prefix to put on the string if missing.</param>
        /// <returns>The string prepended with the original or new copy.</returns>
        public static string PrependIfMissing(this string input, char prefix)
        {
            // An empty input always gets the prefix, because its first character cannot be
            // checked.
            return input.Length > 0 && input[0] == prefix ? input : prefix + input;
        }

        /// <summary>
        /// Removes a prefix from the string if it is present.
        /// </summary>
        /// <param name="input">The the string to unprepend to.</param>
        /// <param name="prefix">The prefix to remove from the string if present.</param>
        /// <returns>The string unprepended with the original or new copy.</returns>
        public static string UnprependIfPresent(this string input, string prefix)
        {
            // An empty prefix matches every string and removes nothing.
            return !input.StartsWith(prefix) ? input : input.Substring(prefix.Length);
        }

        /// <summary>
        /// Removes a prefix from the string if it is present.
        /// </summary>
        /// <param name="input">The the string to unprepend to.</param>
        /// <param name="prefix">The prefix to remove from the string if present.</param>
        /// <returns>The string unprepended with the original or new copy.</returns>
        public static string UnprependIfPresent(this string input, char prefix)
        {
            return input.Length > 0 && input[0] == prefix ? input.Substring(1) : input;
        }

        /// <summary>
        /// Appends a postfix to the end of the string if it is missing.
        /// </summary>
        /// <param name="input">The the string to append to.</param>
        /// <param name="postfix">The postfix to put on the string if missing.</param>
        /// <returns>The string appended with the original or new copy.</returns>
        public static string AppendIfMissing(this string input, string postfix)
        {
            return input.EndsWith(postfix) ? input : input + postfix;
        }

        /// <summary>
        /// Appends a char to the end of the string if it is missing.
        /// </summary>
        /// <param name="input">The the string to append to.</param>
        /// <param name="postfix">The postfix to put on the string if missing.</param>
        /// <returns>The string appended with the original or new copy.</returns>
        public static string AppendIfMissing(this string input, char postfix)
        {
            return input.Length > 0 && input[input.Length - 1] == postfix ? input : input + postfix;
        }

        /// <summary>
        /// Removes a postfix from the end of the string if it is present.
        /// </summary>
        /// <param name="input">The the string to unappend from.</param>
        /// <param name="postfix">The postfix to remove from the string if present.</param>
        /// <returns>The string unappended with the original or new copy.</returns>
        public static string UnappendIfPresent(this string input, string postfix)
        {
            // An empty postfix matches every string and removes nothing.
            return !input.EndsWith(postfix) ? input : input.Substring(0, input.Length - postfix.Length);
        }

        /// <summary>
        /// Removes a postfix from the end of the string if it is present.
        /// </summary>
        /// <param name="input">The the string to unappend from.</param>
        /// <param name="postfix">The postfix to remove from the string if present.</param>
        /// <returns>The string unappended with the original or new copy.</returns>
        public static string UnappendIfPresent(this string input, char postfix)
        {
            return input.Length > 0 && input[input.Length -1] == postfix ? input.Substring(0, input.Length - 1) : input;
        }

        /// <summary>
        /// Sets the start of a string.
        /// </summary>
        /// <param name="input">The string to set the start of.</param>
        /// <param name="start">The start of the string to set.</param>
        /// <returns>The string with the start set.</returns>
        public static string SetStart(this string input, string start)
        {
            var si = input[0];
            // This tries each suffix of start, beginning with the longest one that can fit in
            // input's length. When a suffix of start matches the beginning of input, only the
            // non-overlapping front part of start is prepended. For example, "abc".SetStart("xab")
            // gives "xabc". input must be non-empty because input[0] is read first.
            for (var i = XInt.OrAtLeast(start.Length - input.Length, 0); i < start.Length; i++)
            {
                if (start[i] == si)
                {
                    var j = i + 1;
                    for (; j < start.Length; j++)
                    {
                        if (start[j] != input[j - i]) break;
                    }
                    if (j >= start.Length)
                    {
                        if (i == 0)
                        {
                            return input;
                        }
                        return start.Substring(0, i) + input;
                    }
                }
            }
            return start + input;
        }

        /// <summary>
        /// Removes the start of a string.
        /// </summary>
        /// <param name="input">The string to remove the start of.</param>
        /// <param name="start">The start of the string if present.</param>
        /// <returns>The string with the start removed if it was present.</returns>
        public static string RemoveStart(this string input, string start)
        {
            var si = input[0];
            // This uses the same overlap search as SetStart. It strips the longest suffix of start
            // that input begins with, so "bcd".RemoveStart("abc") gives "d".
            for (var i = XInt.OrAtLeast(start.Length - input.Length, 0); i < start.Length; i++)
            {
                if (start[i] == si)
                {
                    var j = i + 1;
                    for (; j < start.Length; j++)
                    {
                        if (start[j] != input[j - i]) break;
                    }
                    if (j >= start.Length)
                    {
                        return input.Substring(j - i);
                    }
                }
            }
            return input;
        }

        /// <summary>
        /// Pads a string centered in totalWidth.
        /// </summary>
        /// <param name="str">The string to pad the spaces of.</param>
        /// <param name="totalWidth">The width of characters to be occupied.</param>
        /// <param name="paddingChar">The character to use to fill spaces.</param>
        /// <returns>The padded string.</returns>
        public static string PadBothSides(this string str, int totalWidth, char paddingChar)
        {
            if (totalWidth <= str.Length) return str;
            // A single spare column goes on the right, matching the rounding rule below.
            if (totalWidth == str.Length + 1)
            {
                return str + paddingChar;
            }
            totalWidth -= str.Length;
            var sb = new StringBuilder(totalWidth);
            // The odd extra padding character goes on the right. For example, "ab" padded to width
            // 7 gets 2 characters on the left and 3 on the right.
            sb.Append(paddingChar, totalWidth >> 1);
            sb.Append(str);
            sb.Append(paddingChar, totalWidth + 1 >> 1);
            return sb.ToString();
        }

        /// <summary>
        /// Pads a string centered in totalWidth.
        /// </summary>
        /// <param name="str">The string to pad the spaces of.</param>
        /// <param name="totalWidth">The width of characters to be occupied.</param>
        /// <returns>The padded string.</returns>
        public static string PadBothSides(this string str, int totalWidth)
        {
            return str.PadBothSides(totalWidth, ' ');
        }

        /// <summary>
        /// Pads a string to be centered at an offset in totalWidth.
        /// </summary>
        /// <param name="str">The string to pad the spaces of.</param>
        /// <param name="totalWidth">The width of characters to be occupied.</param>
        /// <param name="stringCenter">The position of the center of the string.</param>
        /// <param name="paddingChar">The character to use to fill spaces.</param>
        /// <returns>The padded string.</returns>
        public static string PadBothSides(this string str, int totalWidth, int stringCenter, char paddingChar)
        {
            if (totalWidth <= str.Length) return str;
            totalWidth -= str.Length;
            // stringCenter is doubled and offset by the string length so that it and totalWidth
            // share a half-character scale. The clamps keep both padding counts non-negative, so
            // an off-range centre pushes the string to one edge.
            stringCenter = (stringCenter << 1) - str.Length;
            if (totalWidth - stringCenter < 0)
            {
                stringCenter = totalWidth;
            } else if (totalWidth + 1 + stringCenter < 0)
            {
                stringCenter = -(totalWidth) - 1;
            }
            
            var sb = new StringBuilder(totalWidth);
            // Left padding is (spare - shift) / 2 and right padding is (spare + 1 + shift) / 2.
            // Together they total the spare width when its parity matches the shift; otherwise
            // they come to one more.
            sb.Append(paddingChar, (totalWidth - stringCenter) >> 1);
            sb.Append(str);
            sb.Append(paddingChar, (totalWidth + 1 + stringCenter) >> 1);
            return sb.ToString();
        }

        /// <summary>
        /// Pads a string centered in totalWidth at an offset.
        /// </summary>
        /// <param name="str">The string to pad the spaces of.</param>
        /// <param name="totalWidth">The width of characters to be occupied.</param>
        /// <param name="stringCenter">The position of the center of the string.</param>
        /// <returns>The padded string.</returns>
        public static string PadBothSides(this string str, int totalWidth, int stringCenter)
        {
            return str.PadBothSides(totalWidth, stringCenter, ' ');
        }

        /// <summary>
        /// Computes the shorthand of a string.
        /// </summary>
        /// <param name="str">The string to find the shorthand of.</param>
        /// <param name="targetLength">The target length of the shorthand.</param>
        /// <param name="moreImportantChars">A custom set of characters to override the default in order custom character importances.</param>
        /// <returns></returns>
        public static string Shorthand(this string str, int targetLength, string moreImportantChars)
        {
            // The caller's characters are taken out of IMPORTANCE and put in front of the full
            // IMPORTANCE string, so IndexOf finds them first and gives them the lowest ranks.
            // Because Remove here is the regex overload, moreImportantChars is read as a pattern,
            // not as a set of characters.
            var IMPORTANT = IMPORTANCE.Remove(moreImportantChars) + IMPORTANCE;
            // Null, empty or non-positive targets return an empty string. This check sits after
            // IMPORTANT is built, so a null moreImportantChars is still used even when str is
            // null.
            if (str == null || targetLength <= 0 || str.Length <= 0) return "";
            if (str.Length <= targetLength) return str;
            if (targetLength == 1) return str[0].ToString();
            var sc = str.ToCharArray();
            // Slot 0 is zeroed so the first character scores lowest during selection. It is
            // written back after the threshold is found, because the first character is always
            // kept.
            sc[0] = (char)0;
            var centerLength = sc.Length >> 1;
            // Preprocess comparisons
            for (var i = 1; i < sc.Length; i++)
            {
                var imp = IMPORTANT.IndexOf(sc[i]) + 1;
                // The first factor is -1 when i is below the center and +1 otherwise, so this is 7
                // * |i - center| + importance. Characters far from the middle and late in
                // IMPORTANCE score higher. For example, with length 10 the center is 5, and at i =
                // 2 with importance 3 the score is 7 * 3 + 3 = 24.
                var eval = (((i - centerLength) >> 31) | 1) * (i - centerLength) * 7 + imp;
                // Each slot packs the importance rank into the high byte and the low 8 bits of the
                // score into the low byte. Only the low byte is compared later, so scores above
                // 255 wrap around.
                sc[i] = (char)((imp << 8) | (eval & 255));
            }
            var leeway = targetLength;
            // This takes the targetLength-th highest score as the cutoff. Only characters scoring
            // strictly above it are copied, so ties at the cutoff are dropped and the remaining
            // slots are padded with spaces.
            var selected = sc.OrderByDescending(c => c & 255).ElementAt(leeway - 1) & 255;
            sc[0] = str[0];
            int j;
            for (j = 1, leeway = 1; leeway < sc.Length && j < targetLength; leeway++)
            {
                // The original character is copied from str. Copying happens in place, in source
                // order, since j never passes leeway.
                if ((sc[leeway] & 255) > selected) sc[j++] = str[leeway];
            }
            for (; j < targetLength; j++)
            {
                sc[j] = ' ';
            }
            var index = targetLength-1;
            // Last Character priority (assuming it meets minimal criteria)
            if (sc[(int)sc.Length - 1] +5 > (((IMPORTANT.IndexOf(sc[index]) + 1) << 8) | (~index & 255)))
            {
                sc[index] = str[str.Length - 1];
            }
            // Return new trimmed string
            return new string(sc, 0, targetLength);
        }

        /// <summary>
        /// Computes the shorthand of a string.
        /// </summary>
        /// <param name="str">The string to find the shorthand of.</param>
        /// <param name="targetLength">The target length of the shorthand.</param>
        /// <returns>The shorthand of the string.</returns>
        public static string Shorthand(this string str, int targetLength)
        {
            if (str == null || targetLength <= 0 || str.Length <= 0) return "";
            if (str.Length <= targetLength) return str;
            if (targetLength == 1) return str[0].ToString();
            var sc = str.ToCharArray();
            sc[0] = (char)0;
            var centerLength = sc.Length >> 1;
            // Preprocess comparisons
            for (var i = 1; i < sc.Length; i++)
            {
                var imp = IMPORTANCE.IndexOf(sc[i]) + 1;
                var eval = (((i - centerLength) >> 31) | 1) * (i - centerLength) * 7 + imp;
                sc[i] = (char)((imp << 8) | (eval & 255));
            }
            var leeway = targetLength;
            var selected = sc.OrderByDescending(c => c & 255).ElementAt(leeway - 1) & 255;
            sc[0] = str[0];
            int j;
            for (j = 1, leeway = 1; leeway < sc.Length && j < targetLength; leeway++)
            {
                if ((sc[leeway] & 255) > selected) sc[j++] = str[leeway];
            }
            for (; j < targetLength; j++)
            {
                sc[j] = ' ';
            }
            var index = targetLength - 1;
            // Last Character priority (assuming it meets minimal criteria)
            if (sc[(int)sc.Length - 1] + 5 > ((IMPORTANCE.IndexOf(sc[index]) + 1) << 8 | (~index & 255)))
            {
                sc[index] = str[str.Length - 1];
            }
            // Return new trimmed string
            return new string(sc, 0, targetLength);
        }

        /// <summary>
        /// Gets the shorthand of a string.
        /// </summary>
        /// <param name="str">The string to get the shorthand of.</param>
        /// <returns>The shorthand of a string.</returns>
        public static string Shorthand(this string str)
        {
            int longest = 0;
            string sh = "";
            string curr = "";
            int len = 0;
            char p = ' ';
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                // These are strict comparisons, so 'a', 'z', 'A' and 'Z' themselves never take
                // this branch. Only the letters between them count.
                if (c > 'a' && c < 'z' || c > 'A' && c < 'Z')
                {
                    var upp = c.ToString();
                    // The character is treated as uppercase when upper-casing does not change its
                    // text.
                    var u = upp == upp.ToUpper();
                    if (u)
                    {

                        // When an uppercase letter comes after a run of more than 10 characters
                        // since the last capital, three characters are returned from the start of
                        // that run.
                        if (longest > 10) return str.Substring(i - longest, 3);
                        longest = 0;
                        curr += c;
                        // Three capitals seen, counting from the start of the string, are returned
                        // directly as the shorthand.
                        if (curr.Length >= 3)
                            return curr;
                    }
                    // The consonant shorthand stops at three characters. It skips vowels and 'y',
                    // and skips a character equal to the previous one. The len state moves from 1
                    // to 2 after a capital and a lowercase letter, and to 3 on a second capital
                    // after that, which ends collection.
                    if (len < 3 && sh.Length < 3 && c != p && !"aeouiy".Contains(c))
                    {
                        if (u)
                        {
                            if (len == 2) len = 3;
                            else len = 1;
                        }
                        else if (len == 1) len = 2;
                        if (len < 3) sh += c;

                    }
                }
                longest++;
                p = c;
            }
            return sh;
        }

        /// <summary>
        /// Repeats a string.
        /// </summary>
        /// <param name="str">The string to repeat.</param>
        /// <param name="total">The number of times to repeat the string.</param>
        /// <returns>The new string repeated n times.</returns>
        public static string Repeat(this string str, int total)
        {
            if (total <= 0) return "";
            // The capacity is computed exactly from the input length and the repeat count.
            var s = new StringBuilder(str.Length * total);
            for (var i = 0; i < total; i++)
            {
                s.Append(str);
            }
            return s.ToString();
        }

        /// <summary>
        /// Repeats a string.
        /// </summary>
        /// <param name="str">The string to repeat.</param>
        /// <param name="total">The number of times to repeat the string.</param>
        /// <param name="delimiter">The string to separate the repeats by.</param>
        /// <returns>The new string repeated n times.</returns>
        public static string Repeat(this string str, int total, string delimiter)
        {
            if (total <= 0) return "";
            var s = new StringBuilder(str.Length * total + delimiter.Length * (total - 1));
            s.Append(str);
            // The delimiter is joined to the string once, so each later repeat is one append and
            // no trailing delimiter is produced.
            str = delimiter + str;
            for (var i = 1; i < total; i++)
            {
                s.Append(str);
            }
            return s.ToString();
        }

        /// <summary>
        /// Gets the string after the last instance of the specified substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subString">The string to search for.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string RightHandSideOfLast(this string str, string subString, bool returnWholeStringOnDefault = true)
        {
            // The search uses culture-sensitive comparison, so matching can differ from ordinal
            // matching for some characters.
            var index = str.LastIndexOf(subString, StringComparison.CurrentCulture);

            if (index >= 0)
                return str.Remove(0, index + subString.Length);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string after the last instance of the specified substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subChar">The character to search for.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string RightHandSideOfLast(this string str, char subChar, bool returnWholeStringOnDefault = true)
        {
            var index = str.LastIndexOf(subChar);

            if (index >= 0)
                return str.Remove(0, index + 1);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string after the last instance of the specified substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subString">The string to search for.</param>
        /// <param name="startIndex">The index to search from.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string RightHandSideOfLast(this string str, string subString, int startIndex, bool returnWholeStringOnDefault = true)
        {
            var index = str.LastIndexOf(subString, startIndex, StringComparison.CurrentCulture);

            if (index >= 0)
                return str.Remove(0, index + subString.Length);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string after the last instance of the specified substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subChar">The character to search for.</param>
        /// <param name="startIndex">The index to search from.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string RightHandSideOfLast(this string str, char subChar, int startIndex, bool returnWholeStringOnDefault = true)
        {
            // LastIndexOf scans backwards from startIndex, so only occurrences at or before it are
            // found.
            var index = str.LastIndexOf(subChar, startIndex);

            if (index >= 0)
                return str.Remove(0, index + 1);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string after the first instance of the specified substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subString">The string to search for.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string RightHandSideOfFirst(this string str, string subString, bool returnWholeStringOnDefault = true)
        {
            var index = str.IndexOf(subString, StringComparison.CurrentCulture);

            if (index >= 0)
                return str.Remove(0, index + subString.Length);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string after the first instance of the specified substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subChar">The character to search for.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string RightHandSideOfFirst(this string str, char subChar, bool returnWholeStringOnDefault = true)
        {
            var index = str.IndexOf(subChar);

            if (index >= 0)
                return str.Remove(0, index + 1);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string after the first instance of the specified substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subString">The string to search for.</param>
        /// <param name="startIndex">The index to search from.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string RightHandSideOfFirst(this string str, string subString, int startIndex, bool returnWholeStringOnDefault = true)
        {
            var index = str.IndexOf(subString, startIndex, StringComparison.CurrentCulture);

            if (index >= 0)
                return str.Remove(0, index + subString.Length);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string after the first instance of the specified substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subChar">The character to search for.</param>
        /// <param name="startIndex">The index to search from.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string RightHandSideOfFirst(this string str, char subChar, int startIndex, bool returnWholeStringOnDefault = true)
        {
            var index = str.IndexOf(subChar, startIndex);

            if (index >= 0)
                return str.Remove(0, index + 1);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string before the first occurrence of a substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subString">The string to search for.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string LeftHandSideOfFirst(this string str, string subString, bool returnWholeStringOnDefault = true)
        {
            var index = str.IndexOf(subString, StringComparison.CurrentCulture);

            if (index >= 0)
                return str.Remove(index);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string before the first occurrence of a substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subChar">The character to search for.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string LeftHandSideOfFirst(this string str, char subChar, bool returnWholeStringOnDefault = true)
        {
            var index = str.IndexOf(subChar);

            if (index >= 0)
                return str.Remove(index);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string before the first occurrence of a substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subString">The string to search for.</param>
        /// <param name="startIndex">The index to search from.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string LeftHandSideOfFirst(this string str, string subString, int startIndex, bool returnWholeStringOnDefault = true)
        {
            var index = str.IndexOf(subString, startIndex, StringComparison.CurrentCulture);

            if (index >= 0)
                return str.Remove(index);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string before the first occurrence of a substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subChar">The character to search for.</param>
        /// <param name="startIndex">The index to search from.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string LeftHandSideOfFirst(this string str, char subChar, int startIndex, bool returnWholeStringOnDefault = true)
        {
            var index = str.IndexOf(subChar, startIndex);

            if (index >= 0)
                return str.Remove(index);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string before the last occurrence of a substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subString">The string to search for.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string LeftHandSideOfLast(this string str, string subString, bool returnWholeStringOnDefault = true)
        {
            var index = str.LastIndexOf(subString, StringComparison.CurrentCulture);

            if (index >= 0)
                return str.Remove(index);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string before the last occurrence of a substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subChar">The character to search for.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string LeftHandSideOfLast(this string str, char subChar, bool returnWholeStringOnDefault = true)
        {
            var index = str.LastIndexOf(subChar);

            if (index >= 0)
                return str.Remove(index);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string before the last occurrence of a substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subString">The string to search for.</param>
        /// <param name="startIndex">The index to search from.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string LeftHandSideOfLast(this string str, string subString, int startIndex, bool returnWholeStringOnDefault = true)
        {
            var index = str.LastIndexOf(subString, startIndex, StringComparison.CurrentCulture);

            if (index >= 0)
                return str.Remove(index);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Gets the string before the last occurrence of a substring.
        /// </summary>
        /// <param name="str">The string to grab a substring of.</param>
        /// <param name="subChar">The character to search for.</param>
        /// <param name="startIndex">The index to search from.</param>
        /// <param name="returnWholeStringOnDefault">Whether to return the whole string if no match was found.</param>
        /// <returns></returns>
        public static string LeftHandSideOfLast(this string str, char subChar, int startIndex, bool returnWholeStringOnDefault = true)
        {
            var index = str.LastIndexOf(subChar, startIndex);

            if (index >= 0)
                return str.Remove(index);

            if (!returnWholeStringOnDefault)
                return "";

            return str;
        }

        /// <summary>
        /// Returns the first match of a regex pattern in a string.
        /// </summary>
        /// <param name="str">The string to split.</param>
        /// <param name="regexPattern">The regex pattern to use to split the string.</param>
        /// <returns>The first match of the regex pattern in the string.</returns>
        public static string Find(this string str, string regexPattern)
        {
            // A new Regex is built on every call.
            var reg = new Regex(regexPattern);
            return reg.Match(str).Value;
        }

        /// <summary>
        /// Removes all instances of a regex pattern from a string.
        /// </summary>
        /// <param name="str">The string to remove the regex pattern from.</param>
        /// <param name="regexPattern">The regex pattern to use to split the string.</param>
        /// <returns>The new string with the regex pattern removed.</returns>
        public static string Remove(this string str, string regexPattern)
        {
            var reg = new Regex(regexPattern);
            return reg.Replace(str, "");
        }

        /// <summary>
        /// Removes all instances of a regex pattern from a string.
        /// </summary>
        /// <param name="str">The string to remove the regex pattern from.</param>
        /// <param name="regexPattern">The regex pattern to use to split the string.</param>
        /// <param name="options">The <see cref="RegexOptions"/> to use on the pattern.</param>
        /// <returns>The new string with the regex pattern removed.</returns>
        public static string Remove(this string str, string regexPattern, RegexOptions options)
        {
            var reg = new Regex(regexPattern, options);
            return reg.Replace(str, "");
        }

        /// <summary>
        /// Replaces all instances of a regex pattern from a string.
        /// </summary>
        /// <param name="str">The string to remove the regex pattern from.</param>
        /// <param name="regexPattern">The regex pattern to use to split the string.</param>
        /// <param name="replacement">The new string to replace the instances with.</param>
        /// <param name="options"></param>
        /// <returns>The new string with the regex pattern replaced.</returns>
        public static string Replace(this string str, string regexPattern, string replacement, RegexOptions options)
        {
            var reg = new Regex(regexPattern, options);
            return reg.Replace(str, replacement);
        }

        /// <summary>
        /// Replaces all instances of a regex pattern from a string at an interval using a matched position if matched to evaluate each replacement.
        /// </summary>
        /// <param name="str">The string to remove the regex pattern from.</param>
        /// <param name="regexPattern">The regex pattern to use to split the string.</param>
        /// <param name="replacement">The new string to replace the instances with.</param>
        /// <param name="replacementInterval">The interval between each instance to be replaced.</param>
        /// <param name="firstMatch">Where to start counting the interval from.</param>
        /// <returns>The new string with the regex pattern replaced.</returns>
        public static string Replace(this string str, string regexPattern, string replacement, int replacementInterval, int firstMatch = -1)
        {
            var count = 0;
            // count is captured by the delegate, so each call to this method starts its own count.
            MatchEvaluator matchEval = delegate(Match m)
            {
                // count advances on every match, and matches before firstMatch are
                // left alone. From then on, every replacementInterval-th match is replaced,
                // starting with the first counted one. With the default of -1 the counting starts
                // at -1, so the first match replaced is the second one. A zero interval throws on
                // the modulo.
                var c = count++;
                return c >= firstMatch && (c - firstMatch) % replacementInterval == 0 ? replacement : m.Value;
            };
            return str.Replace(regexPattern, matchEval);
        }

        /// <summary>
        /// Replaces all instances of a regex pattern from a string at an interval using a matched position if matched to evaluate each replacement.
        /// </summary>
        /// <param name="str">The string to remove the regex pattern from.</param>
        /// <param name="regexPattern">The regex pattern to use to split the string.</param>
        /// <param name="replacement">The new string to replace the instances with.</param>
        /// <param name="options"></param>
        /// <param name="replacementInterval">The interval between each instance to be replaced.</param>
        /// <param name="firstMatch">Where to start counting the interval from.</param>
        /// <returns>The new string with the regex pattern replaced.</returns>
        public static string Replace(this string str, string regexPattern, string replacement, int replacementInterval, int firstMatch, RegexOptions options)
        {
            var count = 0;
            MatchEvaluator matchEval = delegate (Match m)
            {
                var c = count++;
                return c >= firstMatch && (c - firstMatch) % replacementInterval == 0 ? replacement : m.Value;
            };
            return str.Replace(regexPattern, matchEval, options);
        }

        /// <summary>
        /// Replaces all instances of a regex pattern from a string at an interval using a matched position if matched to evaluate each replacement.
        /// </summary>
        /// <param name="str">The string to remove the regex pattern from.</param>
        /// <param name="regexPattern">The regex pattern to use to split the string.</param>
        /// <param name="replacer">The evaluation method to replace the nth instances with.</param>
        /// <param name="options"></param>
        /// <returns>The new string with the regex pattern replaced.</returns>
        public static string Replace(this string str, string regexPattern, MatchEvaluator replacer, RegexOptions options)
        {
            var reg = new Regex(regexPattern, options);
            return reg.Replace(str, replacer);
        }

        /// <summary>
        /// Replaces all instances of a regex pattern from a string at an interval using an evaluator.
        /// </summary>
        /// <param name="str">The string to remove the regex pattern from.</param>
        /// <param name="regexPattern">The regex pattern to use to split the string.</param>
        /// <param name="replacer">The evaluation method to replace the nth instances with.</param>
        /// <returns>The new string with the regex pattern replaced.</returns>
        public static string Replace(this string str, string regexPattern, MatchEvaluator replacer)
        {
            var reg = new Regex(regexPattern);
            return reg.Replace(str, replacer);
        }

        /// <summary>
        /// Removes a range from a string and inserts a new string value at the specified index in the string.
        /// </summary>
        /// <param name="str">The string to splice.</param>
        /// <param name="index">The index to delete at and insert at.</param>
        /// <param name="deleteCount">The number of characters to delete.</param>
        /// <param name="insert">The string to insert.</param>
        /// <returns>The new string with the range removed and the string.</returns>
        public static string Splice(this string str, int index, int deleteCount, string insert)
        {
            // Remove runs before Insert, so index refers to the same position in both steps.
            return str.Remove(index, deleteCount).Insert(index, insert);
        }

        /// <summary>
        /// Splits words in a CamelCase manner. to perform a variable command finder it will be expected that the string is already in upper case though for the best results.
        /// </summary>
        /// <param name="input">The string with the string to split up.</param>
        /// <returns>Returns a split input string</returns>
        public static string SplitCamelCase(this string input)
        {
            // A space is inserted before every capital and the leading one is trimmed. Consecutive
            // capitals are each split, so "ABC" becomes "A B C".
            return Regex.Replace(input, "([A-Z])", " $1", RegexOptions.CultureInvariant).Trim();
        }

        /// <summary>
        /// Splits the string into multiple strings at each number.
        /// </summary>
        /// <param name="input">The string to split.</param>
        /// <returns>The split string.</returns>
        public static string SplitNumber(this string input)
        {
            // Every digit is split on its own, so "a12" becomes "a 1 2".
            return Regex.Replace(input, "([0-9])", " $1", RegexOptions.CultureInvariant).Trim();
        }

        /// <summary>
        /// Animates a string.
        /// </summary>
        /// <param name="input">The string to animate.</param>
        /// <param name="framesPerSecond">The frames per second of the animation.</param>
        /// <param name="frameCount">The number of frames of the animation.</param>
        /// <param name="selector">A selection function which contains from left to right the selection index of the left hand string, the OffsetTimeSeconds pos of the right hand side</param>
        /// <param name="outputLength">The length of the output.</param>
        /// <returns>The new animated string.</returns>
        public static string Animate(this string input, float framesPerSecond, int frameCount, Func<int, int, int> selector, int outputLength = -1)
        {
            // Elapsed time is measured from when the class was first loaded, scaled by
            // framesPerSecond and wrapped by frameCount. For example, at 10 fps with 4 frames,
            // 2.35 seconds gives 23.5, which wraps to 3.5 and truncates to frame 3.
            var time = (int)(((DateTime.UtcNow.Subtract(_start)).TotalSeconds * framesPerSecond) % frameCount);
            // A negative outputLength makes the output the same length as input. Zero gives an
            // empty result.
            var res = new char[outputLength < 0 ? input.Length : outputLength];
            for (var i = 0; i < res.Length; i++)
            {
                // XInt.Repeat maps the selector result back into input's index range, so a
                // selector may return values outside the string length; the time argument only
                // runs from 0 to frameCount - 1.
                res[i] = input[XInt.Repeat(selector(i, time), input.Length)];
            }
            return XArray.CharsArrayToString(res);
        }

        /// <summary>
        /// Inserts a string value at intervals throughout the string at the indexes specified.
        /// </summary>
        /// <param name="input">The string to insert into.</param>
        /// <param name="value">The string value to insert.</param>
        /// <param name="interval">The amount through the string to insert at. Can be negative to count backwards from the start.</param>
        /// <returns>The string with the insertion values</returns>
        public static string Insert(this string input, string value, int interval)
        {
            // A zero interval becomes 1. A negative interval delegates to the start-offset
            // overload, which counts groups from the end.
            if (interval < 1)
            {
                if (interval < 0)
                {
                    return Insert(input, value, interval, 0);
                }
                else
                {
                    interval = 1;
                }
            }
            var size = input.Length;
            // The -1 prevents a separator from being added at the very end when the length is a
            // multiple of the interval. For example, length 6 with interval 3 gives one insert:
            // "abc,def".
            var times = (size - 1) / interval;
            var res = new StringBuilder(size + value.Length * times);
            var toInput = input.ToCharArray();
            size = ((size - 1) / interval) * interval;
            for (var i = 0; i < size; i += interval)
            {
                res.Append(toInput, i, interval);
                res.Append(value);
            }
            res.Append(toInput, size, toInput.Length - size);
            return res.ToString();
        }

        ///<summary>
        /// Inserts a string value at intervals throughout the string at the index and starting at the start index.
        ///</summary>
        /// <param name="input">The string to insert into.</param>
        /// <param name="value">The string value to insert.</param>
        /// <param name="interval">The amount through the string to insert at. Can be negative to count backwards from the start.</param>
        /// <param name="start">The start of string where the first string will be inserted if 0 will add at start.</param>
        public static string Insert(this string input, string value, int interval, int start)
        {
            if (interval < 1)
            {
                if (interval < 0)
                {
                    interval = -interval;
                    // With a negative interval, groups are aligned to the end of the string. For
                    // example, length 7 with interval -3 and start 0 gives start 1, producing
                    // "a,bcd,efg".
                    start = (input.Length % interval) - start;
                }
                else
                {
                    interval = 1;
                }
            }
            var size = input.Length - start;
            var times = (size - 1) / interval;
            var res = new StringBuilder(size + value.Length * times);
            var toInput = input.ToCharArray();
            size = ((size - 1) / interval) * interval;
            // The leading part before start gets its own separator. When start is 0, no separator
            // is placed at the front.
            if (start > 0)
            {
                res.Append(toInput, 0, XInt.OrAtLeast(start,0));
                res.Append(value);
            }
            for (var i = 0; i < size; i += interval)
            {
                res.Append(toInput, start + i, interval);
                res.Append(value);
            }
            size += start;
            res.Append(toInput, size, toInput.Length - size);
            return res.ToString();
        }

        /// <summary>
        /// Uses the string as the ToString value of numbers and placeholders to fill in those values.
        /// </summary>
        /// <param name="input">The evaluated string to use.</param>
        /// <param name="args">The arguments to input.</param>
        /// <returns>The formatted string.</returns>
        public static string Format(this string input, params object[] args)
        {
            // Formatting goes through the shared ConditionalFormatter instead of the current
            // culture's default formatting.
            return string.Format(ConditionalFormatter.Instance, input, args);
        }

        /// <summary>
        /// Uses the string as the ToString value of numbers and placeholders to fill in those values.
        /// </summary>
        /// <param name="input">The evaluated string to use.</param>
        /// <param name="args">The arguments to input.</param>
        /// <returns>The formatted string.</returns>
        public static string FormatString(this string input, params object[] args)
        {
            return string.Format(ConditionalFormatter.Instance, input, args);
        }

        public static void Write(this string input, byte[] bytes, ref int i)
        {
            var copy = input.ToCharArray();
            var length = copy.Length * 2;
            // Each UTF-16 char is copied as two raw bytes in machine byte order, with no length
            // prefix and no terminator. The buffer must have room for 2 * Length bytes from i
            // onward.
            Buffer.BlockCopy(copy, 0, bytes, i, length);
            // i is advanced past the written bytes so callers can chain writes into the same
            // buffer.
            i = i + length;
        }


        public static void Write(this string input, byte[] bytes)
        {
            var copy = input.ToCharArray();
            var length = copy.Length * 2;
            // The bytes are always written at offset 0 and no position is reported back.
            Buffer.BlockCopy(copy, 0, bytes, 0, length);

        }


        public static String Inflect(this string noun, int count)
        {
            // Counts of 1 and -1 stay singular. Any other count, including 0, appends "s" unless
            // the noun already ends in s in either case.
            if (count != 1 && count != -1 && noun.EndsWith("s", StringComparison.InvariantCultureIgnoreCase) == false)
            {
                return noun + "s";
            }
            return noun;
        }

        #endregion
    }
}
