using System.Collections.Generic;

namespace DravaRix
{
	/// <summary>
	/// Range, text and byte helpers for int values, the int twin of XLong and XUInt. It also holds
	/// the digit caches that XStringBuilder.AppendIntFast reads to append numbers without garbage.
	/// </summary>
	public static class XInt
	{
		#region Digit caches

		/// <summary>Texts of 0 to 255, indexed by the value.</summary>
		internal static readonly string[] _cache255 = BuildCache(1, 1);

		/// <summary>Texts of 0 to -255, indexed by the magnitude.</summary>
		internal static readonly string[] _cacheMinus255 = BuildCache(-1, 1);

		/// <summary>Texts of 0 to 2550 in steps of ten, indexed by the value / 10.</summary>
		internal static readonly string[] _cache2550 = BuildCache(1, 10);

		/// <summary>Texts of 0 to 25500 in steps of one hundred, indexed by the value / 100.</summary>
		internal static readonly string[] _cache25500 = BuildCache(1, 100);

		/// <summary>
		/// Shared digit buffer of ToStringLoopUnrolled: the digits always end at index 10, which
		/// leaves room for the ten digits and the sign of any int but int.MinValue.
		/// </summary>
		internal static readonly char[] _cString = new char[11];

		private static string[] BuildCache(int sign, int step)
		{
			var cache = new string[256];
			for (var index = 0; index < cache.Length; index++)
				cache[index] = (sign * step * index).ToString();
			return cache;
		}

		/// <summary>
		/// Writes the digits of value, with a leading '-' for negatives, into _cString so that they
		/// end at index 10, and returns the index of the first character. int.MinValue has no
		/// positive counterpart and must be handled by the caller.
		/// </summary>
		internal static int ToStringLoopUnrolled(int value)
		{
			var negative = value < 0;
			if (negative)
				value = -value;
			var index = 11;
			do
			{
				_cString[--index] = (char)('0' + value % 10);
				value /= 10;
			}
			while (value != 0);
			if (negative)
				_cString[--index] = '-';
			return index;
		}

		#endregion

		#region ToString

		private static readonly int[] _romanValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		private static readonly string[] _romanDigits = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

		/// <summary>
		/// Roman numerals for 1 to 3999, e.g. 1994 gives "MCMXCIV". Numbers outside that range have no
		/// roman form and are returned as plain digits.
		/// </summary>
		public static string ToStringRoman(this int number)
		{
			if (number < 1 || number > 3999)
				return number.ToString();

			var text = new System.Text.StringBuilder();
			for (var index = 0; index < _romanValues.Length; index++)
			{
				while (number >= _romanValues[index])
				{
					text.Append(_romanDigits[index]);
					number -= _romanValues[index];
				}
			}
			return text.ToString();
		}

		#endregion

		#region f(this)

		/// <summary>
		/// Yields values from thisValue up to limit, excluding limit; empty when thisValue is not
		/// below limit.
		/// </summary>
		public static IEnumerable<int> To(this int thisValue, int limit)
		{
			for (var value = thisValue; value < limit; value++)
				yield return value;
		}

		public static int NotZero(this int thisValue)
		{
			if (thisValue == 0)
				return 1;
			return thisValue;
		}

		/// <summary>
		/// Note that 0 is returned as false.
		/// </summary>
		public static bool IsPowerOf2(this int value)
		{
			return (value != 0) && ((value & ~value + 1) == value);
		}

		/// <summary>
		/// int.MinValue has no positive counterpart, so its negation returns int.MinValue unchanged.
		/// </summary>
		public static int Abs(this int thisValue)
		{
			if (thisValue > 0)
				return thisValue;
			return -thisValue;
		}

		/// <summary>
		/// <para>value = value &lt; N ? N : value;</para>
		/// </summary>
		public static int OrAtLeast(this int thisValue, int lowerBound)
		{
			if (thisValue > lowerBound)
				return thisValue;
			return lowerBound;
		}

		/// <summary>
		/// Gets this value if it's at least one, otherwise returns one, e.g. as a divisor that
		/// must not be zero.
		/// </summary>
		public static int OrAtLeast1(this int thisValue)
		{
			return thisValue > 1 ? thisValue : 1;
		}

		/// <summary>
		/// <para>value = value &gt; N ? N : value;</para>
		/// </summary>
		public static int OrAtMost(this int thisValue, int upperBound)
		{
			if (thisValue < upperBound)
				return thisValue;
			return upperBound;
		}

		/// <summary>
		/// Wraps the value into [0, limit), negatives included, e.g. -3 with 5 gives 2. Assumes
		/// limit is positive.
		/// </summary>
		public static int Repeat(this int thisValue, int limit)
		{
			var remainder = thisValue % limit;
			return remainder < 0 ? remainder + limit : remainder;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes four bytes big-endian at i and advances i past them; XByteArray.ReadInt reads
		/// them back.
		/// </summary>
		public static void Write(this int thisValue, byte[] bytes, ref int i)
		{
			bytes[i++] = (byte)(thisValue >> 24);
			bytes[i++] = (byte)(thisValue >> 16);
			bytes[i++] = (byte)(thisValue >> 8);
			bytes[i++] = (byte)thisValue;
		}

		#endregion
	}
}
