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
	}
}
