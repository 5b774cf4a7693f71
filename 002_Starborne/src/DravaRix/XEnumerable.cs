/*
 * Extension methods over IEnumerable for concatenating, filtered projection, string formatting and
 * index searches. TrySelect and both SelectWhereNonNull methods are iterators, so their selectors
 * run lazily as the result is enumerated, and null source items never reach them. Both
 * ToArrayString overloads build through one routine, with the shorter one supplying
 * XObject.ToStringOrNull as the converter. Index searches return zero-based positions, or -1 when
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DravaRix {
	public static class XEnumerable {
		/// <summary>
		/// Yields rest after arr; an empty rest leaves arr's items unchanged.
		/// </summary>
		public static IEnumerable<T> And<T>(this IEnumerable<T> arr, params T[] rest) {
			return arr.Concat(rest);
		}

		public delegate bool TrySelector<T, TResult>(T value, out TResult result);

		/// <summary>
		/// Returns all *successfully* selected elements.
		/// </summary>
		///  <example>
		/// List{int} values = strings.TrySelect((string s, out int x) =>
		/// {
		///     if (s[0] == '*')
		///     {
		///         x = int.Parse(s.Substring(1));
		///         return true;
		///     }
		///     else
		///     {
		///         x = 0;
		///         return false;
		///      }
		/// });
		///  </example>
		public static IEnumerable<TResult> TrySelect<T, TResult>(this IEnumerable<T> arr, TrySelector<T, TResult> selector) {
			// A null source yields an empty sequence instead of throwing.
			if (arr != null) {
				foreach (var item in arr) {
					// The selector's out value is yielded only when it returns true.
					if (item != null && selector(item, out TResult result)) {
						yield return result;
					}
				}
			}
		}

		public static IEnumerable<TResult> SelectWhereNonNull<T, TResult>(this IEnumerable<T> arr, Func<T, TResult> selector) {
			foreach (var item in arr) {
				if (item != null) {
					TResult result = selector(item);
					// Null results are dropped as well as null inputs, so the output never
					// contains null.
					if (result != null) {
						yield return result;
					}
				}
			}
		}

		/// <summary>
		/// Returns the string start + arr[0] + separator + ... + arr[n] + end, where each element is converted by <paramref name="predicate"/>
		/// </summary>
		public static string ToArrayString<T>(this IEnumerable<T> arr, Func<T, string> predicate, string separator, string start, string end) {
			if (arr != null) {
				// Use a builder local to this call; the result is
				// copied out by ToString before returning.
				var builder = new StringBuilder();
				builder.Append(start);
				// Records where items begin, so the trailing-separator trim below runs only if
				// something was appended after start.
				int startLength = builder.Length;
				foreach (var item in arr) {
					// Every item is followed by the separator, and a null from the converter is
					// written as "null".
					builder.Append((predicate(item) ?? "null") + separator);
				}
				// Removes the final separator: with start "[", separator ", " and items 1 and 2,
				// the builder holds "[1, 2, " and becomes "[1, 2" before end is added. An empty
				// sequence yields just start followed by end.
				if (builder.Length > startLength) { builder.Length -= separator.Count(); }
				builder.Append(end);
				return builder.ToString();
			} else {
				// A null sequence gives "null" without start or end.
				return "null";
			}
		}

		public static string ToArrayString<T>(this IEnumerable<T> arr, string separator, string start, string end) {
			return arr.ToArrayString(XObject.ToStringOrNull, separator, start, end);
		}

		/// <summary>
		/// Ties keep the earlier index because the comparison is strict; empty input gives -1, as
		/// does input where every score equals int.MinValue.
		/// </summary>
		public static int IndexOfBestMatch<T>(this IEnumerable<T> arr, Func<T, int> getScore) {
			int i = 0;
			int indexOfBestMatch = -1;
			int highestScore = int.MinValue;
			foreach (var val in arr) {
				var score = getScore(val);
				if (score > highestScore) {
					indexOfBestMatch = i;
					highestScore = score;
				}
				i++;
			}
			return indexOfBestMatch;
		}

		public static int IndexOf<T>(this IEnumerable<T> arr, Predicate<T> predicate) {
			int index = 0;
			foreach (var val in arr) {
				if (predicate(val)) {
					return index;
				}
				index++;
			}
			return -1;
		}

		public static int LastIndexOf<T>(this IEnumerable<T> arr, Predicate<T> predicate) {
			// Counts first and then walks the sequence in reverse, so it is enumerated twice;
			// index starts at the last position and moves down.
			int index = arr.Count() - 1;
			foreach (var val in arr.Reverse()) {
				if (predicate(val)) {
					return index;
				}
				index--;
			}
			return -1;
		}

		/// <summary>
		/// The extra argument is passed to every predicate call; otherwise this matches the
		/// one-argument search.
		/// </summary>
		public static int IndexOf<T, TParam>(this IEnumerable<T> arr, Func<T, TParam, bool> predicate, TParam param) {
			int index = 0;
			foreach (var val in arr) {
				if (predicate(val, param)) {
					return index;
				}
				index++;
			}
			return -1;
		}

		public static int LastIndexOf<T, TParam>(this IEnumerable<T> arr, Func<T, TParam, bool> predicate, TParam param) {
			int index = arr.Count() - 1;
			foreach (var val in arr.Reverse()) {
				if (predicate(val, param)) {
					return index;
				}
				index--;
			}
			return -1;
		}

		public static int IndexOf<T, TParam1, TParam2>(this IEnumerable<T> arr, Func<T, TParam1, TParam2, bool> predicate, TParam1 param1, TParam2 param2) {
			int index = 0;
			foreach (var val in arr) {
				if (predicate(val, param1, param2)) {
					return index;
				}
				index++;
			}
			return -1;
		}

		public static int LastIndexOf<T, TParam1, TParam2>(this IEnumerable<T> arr, Func<T, TParam1, TParam2, bool> predicate, TParam1 param1, TParam2 param2) {
			int index = arr.Count() - 1;
			foreach (var val in arr.Reverse()) {
				if (predicate(val, param1, param2)) {
					return index;
				}
				index--;
			}
			return -1;
		}

		public static bool IsEmpty<T>(this IEnumerable<T> arr) {
			// A null sequence counts as empty; only the first element is requested.
			return arr == null || !arr.GetEnumerator().MoveNext();
		}

		public static bool IsNotEmpty<T>(this IEnumerable<T> arr) {
			return arr != null && arr.GetEnumerator().MoveNext();
		}

		public static IEnumerable<string> Where(this IEnumerable<string> arr, Regex match) {
			return arr.Where(x => match.IsMatch(x));
		}

		public static IEnumerable<TResult> SelectWhereNonNull<T, TParam, TResult>(this IEnumerable<T> arr, Func<T, TParam, TResult> selector, TParam param) {
			// Null items are skipped before the selector runs, and null results are dropped.
			return arr.SelectWhereNonNull(x => selector(x, param));
		}

		public static void ForEach<T>(this IEnumerable<T> arr, Action<T> action) {
			foreach (var val in arr) {
				action(val);
			}
		}
	}
}
