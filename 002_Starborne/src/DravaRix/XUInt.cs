using System;

// Note that Min and Max are obsolete and were renamed to OrAtLeast and OrAtMost to ensure compatibility with other extensions

namespace DravaRix
{
   /// <summary>
	/// Contains extension methods for System.UInt32.
	/// </summary>
	public static class XUInt
	{
		/// <summary>
		/// Returns a roman string representation from the given number.
		/// </summary>
		public static string ToStringRoman(this uint number) { return XInt.ToStringRoman((int)number); }

		// DATA METHODS
		/// <summary>
		/// Note that 0 is returned as false.
		/// </summary>
		public static bool IsPowerOf2(this uint value) { return value != 0 && (value & (~value + 1)) == value; }


		// RANGE METHODS
		/// <summary>
		/// Clamps a value between 0 and 1.
		/// If thisValue is bigger than 1:
		/// - 1 would be returned.
		/// Otherwise:
		/// - thisValue would be returned.
		/// </summary>
		public static uint Clamp(this uint thisValue) { return (thisValue > 1) ? 1u : thisValue; }

		/// <summary>
		/// Clamps a value between 0 and the given limit. Limit (max value) is inclusive.
		/// If thisValue is bigger than the limit:
		/// - limit would be returned.
		/// Otherwise:
		/// - thisValue would be returned.
		/// </summary>
		public static uint Clamp(this uint thisValue, uint limit) { return (thisValue > limit) ? limit : thisValue; }

		/// <summary>
		/// Clamps a value between a minimum and maximum value.
		/// </summary>
		public static uint ClampBetween(this uint thisValue, uint min, uint max)
		{
			// min is applied before max, so when min > max the result is always max.
			return thisValue.OrAtLeast(min).OrAtMost(max);
		}

		/// <summary>
		/// This is kept for old callers and does the same as OrAtLeast.
		/// </summary>
		[Obsolete("Please use OrAtLeast() instead")]
		public static uint Max(this uint thisValue, uint value) { return (thisValue > value) ? thisValue : value; }

		[Obsolete("Please use OrAtMost() instead")]
		public static uint Min(this uint thisValue, uint value) { return (thisValue < value) ? thisValue : value; }

		public static uint OrAtLeast(this uint thisValue, uint value) { return (thisValue > value) ? thisValue : value; }
		public static uint OrAtMost(this uint thisValue, uint value) { return (thisValue < value) ? thisValue : value; }

		/// <summary>
		/// The larger value is chosen first, so the subtraction never wraps below zero.
		/// </summary>
		public static uint GetDistance(this uint thisValue, uint value) { return (thisValue > value) ? thisValue - value : value - thisValue; }

		/// <summary>
		/// Returns if the value is bigger than greaterThan and smaller than lessThan.
		/// </summary>
		public static bool IsBetween(this uint thisValue, uint greaterThan, uint lessThan)
		{
			return thisValue > greaterThan && thisValue < lessThan;
		}

		/// <summary>
		/// Returns if the value is bigger than greaterThanOrEqual and smaller than lessThanOrEqual.
		/// </summary>
		public static bool IsBetweenOrEqual(this uint thisValue, uint greaterThanOrEqual, uint lessThanOrEqual)
		{
			return thisValue >= greaterThanOrEqual && thisValue <= lessThanOrEqual;
		}

		public static uint MoveTowards(this uint thisValue, uint value, uint maxDistanceDelta)
		{
			// Each gap is checked before subtracting, so nothing wraps and the result never passes
			// the target. For example, 10 toward 3 with delta 4 gives 6, and with delta 9 gives 3.
			return (thisValue > value && thisValue - value > maxDistanceDelta) ? thisValue - maxDistanceDelta : (value > thisValue && value - thisValue > maxDistanceDelta) ? thisValue + maxDistanceDelta : value;
		}

		/// <summary>
		/// Mathematically lerps a value. When using with a for loop the increment would be 0.01f.
		/// </summary>
		public static uint Lerp(this uint thisValue, uint value, double amount) { return (uint)(thisValue + ((double)value - thisValue) * amount); }


		// OPERATION METHODS
		public static uint Half(this uint thisValue) { return (uint)(thisValue * 0.5f); }
		/// <summary>
		/// This is unchecked uint arithmetic, so values above uint.MaxValue / 2 wrap modulo 2^32.
		/// </summary>
		public static uint Double(this uint thisValue) { return thisValue * 2; }

		/// <summary>
		/// Repeats a number between 0 and limit. The limit is exclusive. 
		/// </summary>
		public static uint Repeat(this uint thisValue, uint limit) { return thisValue % limit; }

		/// <summary>
		/// Repeats a number between min and max. Min is inclusive and max is exclusive. 
		/// </summary>
		public static uint RepeatBetween(this uint thisValue, uint min, uint max)
		{
			// The value is shifted to start at min, wrapped by the range width, and then shifted
			// back. For example, value 12 with min 5 and max 10 gives (7 % 5) + 5 = 7.
			if (min == max)
				return min;
			if (min >= max)
				return min - (uint)((((long)thisValue - max) % (min - max) + (min - max)) % (min - max));
			else
				return (uint)((((long)thisValue - min) % (max - min) + (max - min)) % (max - min) + min);
		}


		#region byte[] methods

		// BYTES[] METHODS
		public static void Write(this uint thisValue, byte[] bytes, ref int i)
		{
			// The bytes are written big-endian, most significant first. Four bytes from i must fit
			// in the array, and i ends 4 past its start.
			bytes[i++] = (byte)(thisValue >> 24);
			bytes[i++] = (byte)((thisValue >> 16) & 0xFF);
			bytes[i++] = (byte)((thisValue >> 8) & 0xFF);
			bytes[i++] = (byte)(thisValue & 0xFF);
		}

		public static void Write(this uint thisValue, byte[] bytes)
		{
			// This always fills indices 0..3 in the same big-endian order, so the array needs at
			// least 4 bytes.
			bytes[0] = (byte)(thisValue >> 24);
			bytes[1] = (byte)((thisValue >> 16) & 0xFF);
			bytes[2] = (byte)((thisValue >> 8) & 0xFF);
			bytes[3] = (byte)(thisValue & 0xFF);
		}

		#endregion
	}
}
