namespace DravaRix
{
	/// <summary>
	/// Helpers for arrays.
	/// </summary>
	public static class XArray
	{
		/// <summary>
		/// Index of the first item equal to item by the default equality comparer, or -1 when none
		/// is.
		/// </summary>
		public static int IndexOf<T>(this T[] array, T item)
		{
			return System.Array.IndexOf(array, item);
		}

		/// <summary>
		/// Runs action on array[index], unless the array or that item is null; like the IfNonNull
		/// forms of XObject it stops at the first null.
		/// </summary>
		public static void IfNonNull<T>(this T[] array, int index, System.Action<T> action) where T : class
		{
			if (array != null && array[index] != null)
				action(array[index]);
		}

		public static string CharsArrayToString(char[] chars)
		{
			return new string(chars);
		}
	}
}
