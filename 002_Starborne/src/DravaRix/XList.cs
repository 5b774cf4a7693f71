using System;
using System.Collections.Generic;

namespace DravaRix
{
	/// <summary>
	/// Helpers for lists and arrays used as lists.
	/// </summary>
	public static class XList
	{
		/// <summary>
		/// Copies up to amount items of values into the start of list.
		/// </summary>
		public static void Write<T, TList>(this TList list, IEnumerable<T> values, int amount) where TList : IList<T>
		{
			Write<T, TList>(list, values, 0, amount);
		}

		/// <summary>
		/// Copies up to amount items of values into list from startIndex on, overwriting what is
		/// there; it stops early when values runs out. The list must have room for them.
		/// </summary>
		public static void Write<T, TList>(this TList list, IEnumerable<T> values, int startIndex, int amount) where TList : IList<T>
		{
			foreach (var value in values)
			{
				if (amount-- <= 0)
					return;
				list[startIndex++] = value;
			}
		}

		/// <summary>
		/// Adds value unless the list already contains it by the default equality comparer.
		/// </summary>
		public static void AddIfMissing<T>(this List<T> list, T value)
		{
			if (!list.Contains(value))
				list.Add(value);
		}

		/// <summary>
		/// Runs action on every item, then empties the list.
		/// </summary>
		public static void Clear<T>(this List<T> list, Action<T> action)
		{
			foreach (var item in list)
				action(item);
			list.Clear();
		}

		/// <summary>
		/// Removes every item that match holds for, running action on each one as it is removed;
		/// returns how many were removed.
		/// </summary>
		public static int RemoveAll<T>(this List<T> list, Predicate<T> match, Action<T> action)
		{
			return list.RemoveAll(item =>
			{
				if (!match(item))
					return false;
				action(item);
				return true;
			});
		}

		/// <summary>
		/// The first item for which predicate(item, param) holds, or default(T) when none does; the
		/// extra parameters let callers pass state without a capturing lambda.
		/// </summary>
		public static T Find<T, TParam>(this List<T> list, Func<T, TParam, bool> predicate, TParam param)
		{
			foreach (var item in list)
			{
				if (predicate(item, param))
					return item;
			}
			return default(T);
		}

		public static T Find<T, TParam1, TParam2>(this List<T> list, Func<T, TParam1, TParam2, bool> predicate, TParam1 param1, TParam2 param2)
		{
			foreach (var item in list)
			{
				if (predicate(item, param1, param2))
					return item;
			}
			return default(T);
		}

		public static T Find<T, TParam1, TParam2, TParam3>(this List<T> list, Func<T, TParam1, TParam2, TParam3, bool> predicate, TParam1 param1, TParam2 param2, TParam3 param3)
		{
			foreach (var item in list)
			{
				if (predicate(item, param1, param2, param3))
					return item;
			}
			return default(T);
		}
	}
}
