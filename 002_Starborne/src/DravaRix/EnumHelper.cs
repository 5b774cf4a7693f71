/*
 * Builds arrays and sequences of enum values and their text, either from a numeric range between
 * two members or from the values Enum.GetValues reports. Through, Through16bit and Through32bit
 * share one pattern: they read both ends as numbers of that width, fill a numeric array counting
 * up by one, then let Array.Copy turn it into a T array. The Names methods apply ToString or a
 * caller-supplied projection to one of these arrays. The remaining methods read the reflected
 * value array directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DravaRix {
	/// <summary>
	/// Helper for Enums
	/// </summary>
	public static class EnumHelper {
		/// <summary>
		/// Converts an any enum (n,m) to an array of the impl. elements
		/// </summary>
		public static T[] Through32bit<T>(this T first, T last)
			where T : struct, IConvertible, IFormattable, IComparable {
			// Both ends are read through IConvertible, so a T value outside int's range throws
			// OverflowException here.
			var first_num = first.ToInt32(null);
			var last_num = last.ToInt32(null);
			// The length counts both ends. First 2 and last 5 give 1 + 5 - 2 = 4 slots holding 2,
			// 3, 4, 5. Last equal to first gives one slot, last one below first gives none, and
			// anything lower gives a negative size, which throws OverflowException.
			var first_last_range = new int[(1 + last_num - first_num)];

			for (var x = 0; x < first_last_range.Length; x++)
				first_last_range[x] = first_num++;

			var res = new T[first_last_range.Length];
			// Array.Copy converts each number into T's element type, so every step value comes
			// back as a T even when no member is declared with it.
			Array.Copy(first_last_range, res, first_last_range.Length);
			return (res);
		}

		public static T[] Through16bit<T>(this T first, T last)
			where T : struct, IConvertible, IFormattable, IComparable {
			var first_num = first.ToInt16(null);
			var last_num = last.ToInt16(null);
			var first_last_range = new short[(1 + last_num - first_num)];

			for (var x = 0; x < first_last_range.Length; x++)
				first_last_range[x] = first_num++;

			var res = new T[first_last_range.Length];
			Array.Copy(first_last_range, res, first_last_range.Length);
			return (res);
		}

		public static T[] Through<T>(this T first, T last)
			where T : struct, IConvertible, IFormattable, IComparable {
			// The byte width limits this variant to values 0 through 255; any other value makes
			// ToByte throw OverflowException.
			var first_num = first.ToByte(null);
			var last_num = last.ToByte(null);
			var first_last_range = new byte[(1 + last_num - first_num)];

			for (var x = 0; x < first_last_range.Length; x++)
				first_last_range[x] = first_num++;

			var res = new T[first_last_range.Length];
			Array.Copy(first_last_range, res, first_last_range.Length);
			return (res);
		}

		public static IEnumerable<T> GetValues<T>() where T : struct, IConvertible, IFormattable, IComparable {
			// Values come in the order Enum.GetValues returns them, sorted by underlying value
			// rather than by declaration; an alias's value comes once.
			return (Enum.GetValues(typeof(T)).Cast<T>().Distinct());
		}

		public static T[] GetValuesArray<T>() where T : struct, IConvertible, IFormattable, IComparable {
			// Unlike GetValues, this skips Distinct, so a value declared under two names appears
			// twice.
			return (Enum.GetValues(typeof(T)).Cast<T>().ToArray());
		}

		public static IEnumerable<string> GetNames<T>() where T : struct, IConvertible, IFormattable, IComparable {
			// Names come from each value's ToString, so two names that share a value yield the
			// same text twice rather than both declared names.
			return (from T t in Enum.GetValues(typeof(T)) select t.ToString());
		}

		public static string[] GetNamesArray<T>() where T : struct, IConvertible, IFormattable, IComparable {
			return ((from T t in Enum.GetValues(typeof(T)) select t.ToString()).ToArray());
		}

		public static IEnumerable<string> GetNames<T>(Func<T, string> toString)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Enum.GetValues(typeof(T)).Cast<T>().Select(toString));
		}

		public static string[] GetNamesArray<T>(Func<T, string> toString)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Enum.GetValues(typeof(T)).Cast<T>().Select(toString).ToArray());
		}

		public static IEnumerable<string> NamesThrough<T>(this T first, T last)
			where T : struct, IConvertible, IFormattable, IComparable {
			// Through builds its array at once; only the ToString calls wait until the sequence is
			// enumerated. A value inside the range with no declared name becomes its number as
			// text, so an undeclared 3 yields "3".
			return (Through(first, last).Select(delegate(T t) { return (t.ToString()); }));
		}

		public static string[] NamesArrayThrough<T>(this T first, T last)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through(first, last).Select(delegate(T t) { return (t.ToString()); }).ToArray());
		}

		public static IEnumerable<string> NamesThrough<T>(this T first, T last, Func<T, string> toString)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through(first, last).Select(toString));
		}

		public static string[] NamesArrayThrough<T>(this T first, T last, Func<T, string> toString)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through(first, last).Select(toString).ToArray());
		}

		public static IEnumerable<string> NamesThrough16bit<T>(this T first, T last)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through16bit(first, last).Select(delegate(T t) { return (t.ToString()); }));
		}

		public static string[] NamesArrayThrough16bit<T>(this T first, T last)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through16bit(first, last).Select(delegate(T t) { return (t.ToString()); }).ToArray());
		}

		public static IEnumerable<string> NamesThrough16bit<T>(this T first, T last, Func<T, string> toString)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through16bit(first, last).Select(toString));
		}

		public static string[] NamesArrayThrough16bit<T>(this T first, T last, Func<T, string> toString)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through16bit(first, last).Select(toString).ToArray());
		}

		public static IEnumerable<string> NamesThrough32bit<T>(this T first, T last)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through32bit(first, last).Select(delegate(T t) { return (t.ToString()); }));
		}

		public static string[] NamesArrayThrough32bit<T>(this T first, T last)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through32bit(first, last).Select(delegate(T t) { return (t.ToString()); }).ToArray());
		}

		public static IEnumerable<string> NamesThrough32bit<T>(this T first, T last, Func<T, string> toString)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through32bit(first, last).Select(toString));
		}

		public static string[] NamesArrayThrough32bit<T>(this T first, T last, Func<T, string> toString)
			where T : struct, IConvertible, IFormattable, IComparable {
			return (Through32bit(first, last).Select(toString).ToArray());
		}

		public static int GetValueCount<T>() where T : struct, IConvertible, IFormattable, IComparable {
			// Counts every entry GetValues reports, so a value that has several names is counted
			// once per name.
			return (Enum.GetValues(typeof(T)).Length);
		}

		public static T GetMaxValue<T>() where T : struct, IConvertible, IFormattable, IComparable {
			var array = Enum.GetValues(typeof(T));
			// Takes the last entry of the sorted array; an enum with no members makes the index
			// -1, and GetValue throws.
			return ((T)array.GetValue(array.Length - 1));
		}

		public static T GetMinValue<T>() where T : struct, IConvertible, IFormattable, IComparable {
			var array = Enum.GetValues(typeof(T));
			// Index 0 is the first entry in the same sort order; this also throws for an enum
			// without members.
			return ((T)array.GetValue(0));
		}
	}
}
