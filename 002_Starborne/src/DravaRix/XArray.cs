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
		public static int IndexOf<T>(T[] array, T item)
		{
			return System.Array.IndexOf(array, item);
		}

		public static string CharsArrayToString(char[] chars)
		{
			return new string(chars);
		}
	}
}
