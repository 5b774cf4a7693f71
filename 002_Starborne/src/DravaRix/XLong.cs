using System;
using System.Collections.Generic;

namespace DravaRix
{
	/// <summary>
	/// Compact and range helpers for long values. Compact text forms aim to fit a character limit,
	/// though a few outputs can exceed it, e.g. limit 2 with 10^10 or more gives "10G".
	/// </summary>
	public static class XLong
	{
		private const long _10K = 10 * 1000; // Ten thousands
		private const long _100K = 100 * 1000; // Hundred thousands
		private const long _1M = 1000 * 1000; // Millions
		private const long _10M = 10 * 1000 * 1000; // Ten millions
		private const long _100M = 100 * 1000 * 1000; // Hundred millions
		private const long _1G = 1000 * 1000 * 1000; // Billions
		private const long _1T = 1000L * 1000 * 1000 * 1000;// Trillions

		#region âââ ToString ââââââââââââââââââââââââââââââââââââââââââââââââââ

		public static string ToStringLeftPadded(this long number, int totalWidth)
		{
			return ToString(number, totalWidth).PadLeft(totalWidth);
		}

		public static string ToStringRightPadded(this long number, int totalWidth)
		{
			return ToString(number, totalWidth).PadRight(totalWidth);
		}

		public static string ToString(this long number, int characterLimit)
		{
			return ToStringASCII(number, characterLimit);
		}

		/// <summary>
		/// A limit below 1 falls back to 4. Negatives spend one character on the minus sign and
		/// format the magnitude in what remains.
		/// </summary>
		public static string ToStringASCII(this long number, int characterLimit)
		{
			if (characterLimit < 1)
				characterLimit = 4;

			if (number < 0)
			{
				if (characterLimit == 1)
					return "-";
				// Negating long.MinValue overflows back to itself, so long.MaxValue stands in for
				// its magnitude here.
				if (number == long.MinValue)
					return "-" + ToStringASCII(long.MaxValue, characterLimit - 1);
				return "-" + ToStringASCII(-number, characterLimit - 1);
			}

			switch (characterLimit)
			{
				case 1:
					// A single character only holds 0 to 9, so anything larger shows as "+".
					return number < 10 ? number.ToString() : "+";

				case 2:
					if (number < 100)
						return number.ToString();
					if (number < 1000)
						return (number / 100) + "h";
					if (number < _10K)
						return (number / 1000) + "k";
					// From 10,000 up to a million there is no two-character digit form, so "k+"
					// means at least ten thousand, and "M+" likewise from ten million.
					if (number < _1M)
						return "k+";
					if (number < _10M)
						return (number / _1M) + "M";
					if (number < _1G)
						return "M+";
					return (number / _1G) + "G";

				case 3:
					if (number < 1000)
						return number.ToString();
					if (number < _10K)
					{
						// Exact thousands print plainly; others round to the nearest thousand with
						// a "~" mark, e.g. 2600 gives "~3k".
						if (number % 1000 == 0)
							return (number / 1000) + "k";
						// At 9500 and up, rounding would reach "10k", which is four characters, so
						// the mark stays at "~9k".
						if (number < 9500)
							return "~" + (int)(0.5 + number / 1000.0) + "k";
						return "~9k";
					}
					if (number < _100K)
						return (number / 1000) + "k";
					// Leading dot means tenths of the next unit, e.g. 450,000 gives ".4M",
					// truncated rather than rounded.
					if (number < _1M)
						return "." + (number / _100K) + "M";
					if (number < _10M)
					{
						if (number % _1M == 0)
							return (number / _1M) + "M";
						if (number < 9500000)
							return "~" + (int)(0.5 + number / 1000000.0) + "M";
						return "~9M";
					}
					if (number < _100M)
						return (number / _1M) + "M";
					if (number < _1G)
						return "." + (number / _100M) + "G";
					return (number / _1G) + "G";

				default: // characterLimit > 3
					return ToStringLongerThan3(number, characterLimit);
			}
		}

		/// <summary>
		/// Used for limits of 4 or more. Numbers that already fit print in full; otherwise the
		/// value truncates, never rounds, into k, M, G or T with as many decimals as the limit
		/// leaves.
		/// </summary>
		private static string ToStringLongerThan3(this long number, int characterLimit)
		{
			var numberString = number.ToString();

			if (numberString.Length <= characterLimit)
				return numberString;

			// Under a million, thousands are shown with no decimals, e.g. limit 4 with 123456
			// gives "123k", within the limit since the number has at most six digits.
			if (number < _1M)
				return numberString.Substring(0, numberString.Length - 3) + "k";

			if (number < _1G)
			{
				var prefix = 'M';
				// Count of digits before the decimal point; the two subtracted characters are for
				// the dot and the unit letter.
				var suffixLength = numberString.Length - 6;
				// Example: 12,345,678 with limit 5 gives lead 2, decimals 1, "12.3M". Without room
				// for a decimal, the dot is dropped.
				var dotLength = characterLimit - suffixLength - 2;
				return (dotLength > 0)
					? numberString.Substring(0, suffixLength) + '.' + numberString.Substring(suffixLength, dotLength) + prefix
					: numberString.Substring(0, characterLimit - 1) + prefix;
			}

			if (number < _1T)
			{
				var prefix = 'G';
				var suffixLength = numberString.Length - 9;
				var dotLength = characterLimit - suffixLength - 2;
				return (dotLength > 0)
					? numberString.Substring(0, suffixLength) + '.' + numberString.Substring(suffixLength, dotLength) + prefix
					: numberString.Substring(0, characterLimit - 1) + prefix;
			}
			else
			{
				var prefix = 'T';
				var suffixLength = numberString.Length - 12;
				var dotLength = characterLimit - suffixLength - 2;
				return (dotLength > 0)
					? numberString.Substring(0, suffixLength) + '.' + numberString.Substring(suffixLength, dotLength) + prefix
					: numberString.Substring(0, characterLimit - 1) + prefix;
			}
		}

		public static string ToStringRoman(this long number)
		{
			// The cast keeps only the low 32 bits, so values beyond the int range wrap before
			// conversion.
			return XInt.ToStringRoman((int)number);
		}

		public static string S_ifPlural(this long number)
		{
			if (number == 1 || number == -1)
				return string.Empty;
			return "s";
		}

		#endregion

		#region âââ f(this) ââââââââââââââââââââââââââââââââââââââââââââââââââ

		/// <summary>
		/// Yields values from thisValue up to limit, excluding limit; empty when thisValue is not
		/// below limit.
		/// </summary>
		public static IEnumerable<long> To(this long thisValue, long limit)
		{
			for (long value = thisValue; value < limit; value++)
				yield return value;
		}

		/// <summary>
		/// Includes limit. If limit is long.MaxValue, value++ wraps before the check fails, so the
		/// loop never ends.
		/// </summary>
		public static IEnumerable<long> Through(this long thisValue, long limit)
		{
			for (long value = thisValue; value <= limit; value++)
				yield return value;
		}

		#endregion

		#region âââ f(this) ââââââââââââââââââââââââââââââââââââââââââââââââââ

		public static long NotZero(this long thisValue)
		{
			if (thisValue == 0)
				return 1;
			return thisValue;
		}

		public static long SignOrZero(this long thisValue)
		{
			if (thisValue == 0)
				return 0;
			return thisValue < 0 ? -1 : +1;
		}

		/// <summary>
		/// Zero counts as positive here; SignOrZero gives 0 for it.
		/// </summary>
		public static long Sign(this long thisValue)
		{
			return (thisValue < 0) ? -1 : +1;
		}

		public static bool SignBit(this long thisValue)
		{
			return thisValue < 0;
		}

		public static bool IsPowerOf2(this long value)
		{
			// ~value + 1 is -value, and value & -value keeps only the lowest set bit. Equality
			// holds only when one bit is set, which also makes long.MinValue pass.
			return (value != 0) && ((value & ~value + 1) == value);
		}

		/// <summary>
		/// Same as value.ClampBetween(0, 1)
		/// </summary>
		public static long Clamp(this long thisValue)
		{
			return Clamp(thisValue, 1);
		}

		/// <summary>
		/// Same as value.ClampBetween(0, limit)
		/// </summary>
		public static long Clamp(this long thisValue, long limit)
		{
			if (thisValue > limit)
				return limit;
			if (thisValue < 0)
				return 0;
			return thisValue;
		}

		/// <summary>
		/// Clamps the value to the region between min and max.
		/// </summary>
		public static long ClampBetween(this long thisValue, long min, long max)
		{
			if (thisValue < min)
				return min;
			if (thisValue > max)
				return max;
			return thisValue;
		}

		/// <summary>
		/// Clamps the value to nearest point of the two bounds if it lies inside their region.
		/// </summary>
		public static long ClampOutside(this long thisValue, long lowerBound, long upperBound)
		{
			if (thisValue >= lowerBound && thisValue <= upperBound)
			{
				// On a tie at the exact middle, the upper bound wins.
				if (thisValue - lowerBound < upperBound - thisValue)
					return lowerBound;
				return upperBound;
			}
			return thisValue;
		}

		/// <summary>
		/// <para>Low, one, costy method. Consider using 'X > 0' condition directly.</para>
		/// </summary>
		public static long Abs(this long thisValue)
		{
			if (thisValue > 0)
				return thisValue;
			// long.MinValue has no positive counterpart, so its negation returns long.MinValue
			// unchanged.
			return -thisValue;
		}

		/// <summary>
		/// <para>Low, one, costy method. Consider using 'X &lt; N' conditions directly.</para>
		/// <para>value = value &lt; N ? N : value;</para>
		/// </summary>
		[Obsolete("Please use OrAtLeast() instead")]
		public static long Max(this long thisValue, long value)
		{
			if (thisValue > value)
				return thisValue;
			return value;
		}

		/// <summary>
		/// <para>Low, one, costy method. Consider using 'X > N' conditions directly.</para>
		/// <para>value = value &gt; N ? N : value;</para>
		/// </summary>
		[Obsolete("Please use OrAtMost() instead")]
		public static long Min(this long thisValue, long value)
		{
			if (thisValue < value)
				return thisValue;
			return value;
		}

		/// <summary>
		/// <para>Low, one, costy method. Consider using 'X &lt; N' conditions directly.</para>
		/// <para>value = value &lt; N ? N : value;</para>
		/// </summary>
		public static long OrAtLeast(this long thisValue, long lowerBount)
		{
			if (thisValue > lowerBount)
				return thisValue;
			return lowerBount;
		}

		/// <summary>
		/// <para>Low, one, costy method. Consider using 'X > N' conditions directly.</para>
		/// <para>value = value &gt; N ? N : value;</para>
		/// </summary>
		public static long OrAtMost(this long thisValue, long upperBound)
		{
			if (thisValue < upperBound)
				return thisValue;
			return upperBound;
		}

		/// <summary>
		/// <para>Returns non-negative distance between two values regardless of their order.</para>
		/// <para>Equals to 'Abs(thisValue - value)'</para>
		/// </summary>
		public static long GetDistance(this long thisValue, long value)
		{
			if (thisValue > value)
				return thisValue - value;
			return value - thisValue;
		}

		public static long GetCircularDistance(this long thisValue, long value, long circleSize)
		{
			// Assumes both values already lie in [0, circleSize); the shorter way round is taken,
			// e.g. 1 and 9 on a circle of 10 give 2.
			thisValue = XLong.Abs(thisValue - value);
			return thisValue.OrAtMost(circleSize - thisValue);
		}

		/// <summary>
		/// <para>Excludes the bounds themselves.</para>
		/// <para>value &gt; greaterThan &amp;&amp; value &lt; lessThan</para>
		/// </summary>
		public static bool IsBetween(this long thisValue, long greaterThan, long lessThan)
		{
			return thisValue > greaterThan && thisValue < lessThan;
		}

		/// <summary>
		/// <para>Includes the bounds themselves.</para>
		/// <para>value &gt;= greaterThanOrEqual &amp;&amp; value &lt;= lessThanOrEqual</para>
		/// </summary>
		public static bool IsBetweenOrEqual(this long thisValue, long greaterThanOrEqual, long lessThanOrEqual)
		{
			return thisValue >= greaterThanOrEqual && thisValue <= lessThanOrEqual;
		}

		/// <summary>
		/// <para>Same as Mathf.MoveTowards and Quaternion.RotateTowards</para>
		/// </summary>
		public static long MoveTowards(this long thisValue, long value, long maxDistanceDelta)
		{
			// Steps at most maxDistanceDelta towards the target and lands exactly on it when
			// closer than that.
			if (thisValue - maxDistanceDelta > value)
				return thisValue - maxDistanceDelta;
			if (thisValue + maxDistanceDelta < value)
				return thisValue + maxDistanceDelta;
			return value;
		}

		public static long Lerp(this long thisValue, long value, double amount)
		{
			// An amount outside 0 to 1 extrapolates. The cast truncates toward zero.
			return (long)(thisValue + (value - thisValue) * (amount));
		}

		public static long Half(this long thisValue)
		{
			// The double multiply truncates toward zero, e.g. -3 gives -1. Beyond 2^53 the double
			// loses precision.
			return (long)(thisValue * 0.5);
		}

		public static long Double(this long thisValue)
		{
			return thisValue * 2;
		}

		public static long Repeat(this long thisValue, long limit)
		{
			// remainder >> 63 is all ones for negatives, adding limit once to move C#'s negative
			// remainder into [0, limit), e.g. -3 with 5 gives 2. Assumes limit is positive.
			var remainder = thisValue % limit;
			return remainder + ((remainder >> 63) & limit);
		}

		public static long RepeatBetween(this long thisValue, long min, long max)
		{
			// With the bounds reversed, wraps downward from min, so the result stays in (max,
			// min].
			if (min == max)
				return min;
			if (min >= max)
				return min - (thisValue - max).Repeat(min - max);
			return (thisValue - min).Repeat(max - min) + min;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes eight bytes big-endian at i and advances i past them. The caller must leave eight
		/// bytes of room.
		/// </summary>
		public static void Write(this long thisValue, byte[] bytes, ref int i)
		{
			bytes[i++] = (byte)(thisValue >> 56);
			bytes[i++] = (byte)(thisValue >> 48);
			bytes[i++] = (byte)(thisValue >> 40);
			bytes[i++] = (byte)(thisValue >> 32);
			bytes[i++] = (byte)(thisValue >> 24);
			// The masks change nothing, because the byte cast already drops the higher bits.
			bytes[i++] = (byte)((thisValue >> 16) & 0xff);
			bytes[i++] = (byte)((thisValue >> 8) & 0xff);
			bytes[i++] = (byte)(thisValue & 0xff);
		}

		/// <summary>
		/// Same big-endian layout as the indexed form, always at the start of the array.
		/// </summary>
		public static void Write(this long thisValue, byte[] bytes)
		{
			bytes[0] = (byte)(thisValue >> 56);
			bytes[1] = (byte)(thisValue >> 48);
			bytes[2] = (byte)(thisValue >> 40);
			bytes[3] = (byte)(thisValue >> 32);
			bytes[4] = (byte)(thisValue >> 24);
			bytes[5] = (byte)((thisValue >> 16) & 0xff);
			bytes[6] = (byte)((thisValue >> 8) & 0xff);
			bytes[7] = (byte)(thisValue & 0xff);
		}

		#endregion
	}
}
