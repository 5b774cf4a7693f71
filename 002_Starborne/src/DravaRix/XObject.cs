/*
 * Provides extension helpers for three jobs: null-guarded access chains, short sequences built
 * from loose values, and strings from values that may be null. The IfNonNull overloads run a chain
 * of one to three evaluations and stop at the first null. They then fall back to default(TValue),
 * a fixed default, or a generator that is called only on that path. The And overloads build lazy
 * sequences that yield the given elements in order and can append a rest sequence with Concat.
 * Enumerated wraps one value as a one-element sequence, and no state is shared between methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DravaRix
{
	public static class XObject
	{
		#region âââ IfNonNull ââââââââââââââââââââââââââââââââââââââââââââââââ

		/// <summary>
		/// Runs action only when obj is non-null; for a null obj, action is never invoked.
		/// </summary>
		public static void IfNonNull<T>(this T obj, Action<T> action) where T : class
		{
			if (obj != null)
				action(obj);
		}

		/// <summary>
		/// For a null obj this returns default(TValue), which is null for reference types and zero
		/// for numeric ones. Callers therefore can't tell a null source from an evaluation that
		/// returned that same default.
		/// </summary>
		public static TValue IfNonNull<T, TValue>(this T obj, Func<T, TValue> evaluation) where T : class
		{
			if (obj != null)
				return evaluation(obj);
			return default(TValue);
		}

		public static TValue IfNonNull<T, TValue>(this T obj, Func<T, TValue> evaluation, TValue defaultValue) where T : class
		{
			if (obj != null)
				return evaluation(obj);
			return defaultValue;
		}

		/// <summary>
		/// defaultValueGenerator is invoked only when obj is null, so a costly fallback is built
		/// just on that path.
		/// </summary>
		public static TValue IfNonNull<T, TValue>(this T obj, Func<T, TValue> evaluation, Func<TValue> defaultValueGenerator) where T : class
		{
			if (obj != null)
				return evaluation(obj);
			return defaultValueGenerator();
		}


		/// <summary>
		/// Two-step chain: action fires only if both obj and the result of evaluation are non-null.
		/// </summary>
		public static void IfNonNull<T1, T2>(this T1 obj, Func<T1, T2> evaluation, Action<T2> action)
			where T1 : class
			where T2 : class
		{
			if (obj != null)
			{
				var result = evaluation(obj);
				if (result != null)
					action(result);
			}
		}

		/// <summary>
		/// Example: obj.IfNonNull(a =&gt; a.B, b =&gt; b.C) yields b.C when obj and obj.B are both
		/// non-null, otherwise default(TValue). The last evaluation's own result is returned
		/// unchecked, even if it is null.
		/// </summary>
		public static TValue IfNonNull<T1, T2, TValue>(this T1 obj, Func<T1, T2> evaluation1, Func<T2, TValue> evaluation2)
			where T1 : class
			where T2 : class
		{
			if (obj != null)
			{
				var result1 = evaluation1(obj);
				if (result1 != null)
					return evaluation2(result1);
			}
			return default(TValue);
		}

		public static TValue IfNonNull<T1, T2, TValue>(this T1 obj, Func<T1, T2> evaluation1, Func<T2, TValue> evaluation2, TValue defaultValue)
			where T1 : class
			where T2 : class
		{
			if (obj != null)
			{
				var result1 = evaluation1(obj);
				if (result1 != null)
					return evaluation2(result1);
			}
			return defaultValue;
		}

		/// <summary>
		/// The generator runs when either obj or the intermediate result is null.
		/// </summary>
		public static TValue IfNonNull<T1, T2, TValue>(this T1 obj, Func<T1, T2> evaluation1, Func<T2, TValue> evaluation2, Func<TValue> defaultValueGenerator)
			where T1 : class
			where T2 : class
		{
			if (obj != null)
			{
				var result1 = evaluation1(obj);
				if (result1 != null)
					return evaluation2(result1);
			}
			return defaultValueGenerator();
		}


		/// <summary>
		/// Three-step chain where each intermediate result is checked; evaluations after the first
		/// null are never called.
		/// </summary>
		public static void IfNonNull<T1, T2, T3>(this T1 obj, Func<T1, T2> evaluation1, Func<T2, T3> evaluation2, Action<T3> action)
			where T1 : class
			where T2 : class
			where T3 : class
		{
			if (obj != null)
			{
				var result1 = evaluation1(obj);
				if (result1 != null)
				{
					var result2 = evaluation2(result1);
					if (result2 != null)
						action(result2);
				}
			}
		}

		public static TValue IfNonNull<T1, T2, T3, TValue>(this T1 obj, Func<T1, T2> evaluation1, Func<T2, T3> evaluation2, Func<T3, TValue> evaluation3)
			where T1 : class
			where T2 : class
			where T3 : class
		{
			if (obj != null)
			{
				var result1 = evaluation1(obj);
				if (result1 != null)
				{
					var result2 = evaluation2(result1);
					if (result2 != null)
						return evaluation3(result2);
				}
			}
			return default(TValue);
		}

		public static TValue IfNonNull<T1, T2, T3, TValue>(this T1 obj, Func<T1, T2> evaluation1, Func<T2, T3> evaluation2, Func<T3, TValue> evaluation3, TValue defaultValue)
			where T1 : class
			where T2 : class
			where T3 : class
		{
			if (obj != null)
			{
				var result1 = evaluation1(obj);
				if (result1 != null)
				{
					var result2 = evaluation2(result1);
					if (result2 != null)
						return evaluation3(result2);
				}
			}
			return defaultValue;
		}

		public static TValue IfNonNull<T1, T2, T3, TValue>(this T1 obj, Func<T1, T2> evaluation1, Func<T2, T3> evaluation2, Func<T3, TValue> evaluation3, Func<TValue> defaultValueGenerator)
			where T1 : class
			where T2 : class
			where T3 : class
		{
			if (obj != null)
			{
				var result1 = evaluation1(obj);
				if (result1 != null)
				{
					var result2 = evaluation2(result1);
					if (result2 != null)
						return evaluation3(result2);
				}
			}
			return defaultValueGenerator();
		}

		#endregion

		#region âââ And & Enumerated âââââââââââââââââââââââââââââââââââââââââ

		/// <summary>
		/// This is an iterator method, so nothing runs until the sequence is enumerated, and each
		/// enumeration yields the captured values again.
		/// </summary>
		public static IEnumerable<T> And<T>(this T firstElement, T secondElement)
		{
			yield return firstElement;
			yield return secondElement;
		}

		public static IEnumerable<T> And<T>(this T firstElement, T secondElement, T thirdElement)
		{
			yield return firstElement;
			yield return secondElement;
			yield return thirdElement;
		}

		public static IEnumerable<T> And<T>(this T firstElement, T secondElement, T thirdElement, T fourthElement)
		{
			yield return firstElement;
			yield return secondElement;
			yield return thirdElement;
			yield return fourthElement;
		}

		/// <summary>
		/// With a null or empty rest this falls back to the four-element And. Otherwise rest is
		/// appended lazily by Concat, so changes made to the array before enumeration show up in
		/// the output.
		/// </summary>
		public static IEnumerable<T> And<T>(this T firstElement, T secondElement, T thirdElement, T fourthElement, params T[] rest)
		{
			if (rest == null || rest.Length == 0)
				return firstElement.And(secondElement, thirdElement, fourthElement);
			return firstElement.And(secondElement, thirdElement, fourthElement).Concat(rest);
		}

		/// <summary>
		/// A null rest is treated like an empty one instead of being passed to Concat, which would
		/// throw.
		/// </summary>
		public static IEnumerable<T> And<T>(this T firstElement, T secondElement, IEnumerable<T> rest)
		{
			if (rest == null)
				return firstElement.And(secondElement);
			return firstElement.And(secondElement).Concat(rest);
		}

		public static IEnumerable<T> And<T>(this T firstElement, T secondElement, T thirdElement, IEnumerable<T> rest)
		{
			if (rest == null)
				return firstElement.And(secondElement, thirdElement);
			return firstElement.And(secondElement, thirdElement).Concat(rest);
		}

		public static IEnumerable<T> And<T>(this T firstElement, T secondElement, T thirdElement, T fourthElement, IEnumerable<T> rest)
		{
			if (rest == null)
				return firstElement.And(secondElement, thirdElement, fourthElement);
			return firstElement.And(secondElement, thirdElement, fourthElement).Concat(rest);
		}

		/// <summary>
		/// Enumerated supplies the single-element head so that Concat can put firstElement in front
		/// of rest.
		/// </summary>
		public static IEnumerable<T> And<T>(this T firstElement, IEnumerable<T> rest)
		{
			if (rest == null)
				return firstElement.Enumerated();
			return firstElement.Enumerated().Concat(rest);
		}

		public static IEnumerable<T> Enumerated<T>(this T element)
		{
			yield return element;
		}

		#endregion

		#region ToStringSafe

		/// <summary>
		/// Null becomes the literal text "null"; for the same input, ToStringOrNull returns null
		/// and ToStringOrEmpty returns an empty string.
		/// </summary>
		public static string ToStringEvenIfNull<T>(this T obj)
		{
			return (obj == null) ? "null" : obj.ToString();
		}

		public static string ToStringOrNull<T>(this T obj)
		{
			return (obj == null) ? null : obj.ToString();
		}

		public static string ToStringOrEmpty<T>(this T obj)
		{
			return (obj == null) ? string.Empty : obj.ToString();
		}

		#endregion
	}
}
