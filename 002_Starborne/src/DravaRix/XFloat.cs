namespace DravaRix
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Static extentions for floats.
    /// If you're a C++,C#,PHP baby like me, you'll wish floats could have methods too and this
    /// will help you pretend that they can.
    /// </summary>
    public static class XFloat
    {
        /// <summary>
        /// Gets the string representation of this number with Roman Numerals.
        /// This converts integer values to roman numerals, fractional values to
        /// Roman Twelftparts (inspired by the characters ": . : • : •"), and nicely mixes both
        /// integer and fractional values into a single number.
        /// </summary>
        /// <param name="number">The number to represent as a string.</param>
        /// <returns>A roman numeral representation of this number.</returns>
        public static string ToStringRoman(this float number)
        {
            int integerPart = (int)number;
            if (integerPart == number)
                return integerPart.ToStringRoman();
            else
            {
                // After this the number holds only the fractional part. For a negative input the
                // fraction is negative, so it is flipped before being counted in twelfths; for
                // -1.5 the fraction becomes 0.5.
                number -= integerPart;
                if (number < 0)
                    number = -number;
                StringBuilder builder = new StringBuilder();
                // The fraction is rounded to the nearest twelfth. For 2.25, 0.25 * 12 + 0.5 = 3.5
                // truncates to 3 twelfths, so the output is "II•••".
                int halfParts = (int)((number * 12) + 0.5f);
                // The integer part is written when it is nonzero, or when the fraction rounds to
                // no twelfths, so that the output is never empty. For 2.01 the output is just
                // "II".
                if ((integerPart != 0) || (halfParts == 0))
                    builder.Append(integerPart.ToStringRoman());
                // Six twelfths make a half, written as S. For 0.75 there are 9 twelfths, written
                // as "S" plus three dots.
                if (halfParts >= 6)
                {
                    builder.Append('S');
                    halfParts -= 6;
                }
                if (halfParts > 0)
                {
                    builder.Append('•', halfParts);
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Loops over numbers from this number to to a specified limit, not inclusive of the upper limit.
        /// </summary>
        /// <param name="thisValue">The number to loop from.</param>
        /// <param name="limit">The upper limit of the loop.</param>
        /// <returns>An loopable enumeration of all the numbers.</returns>
        public static IEnumerable<float> To(this float thisValue, float limit)
        {
            // The counter is a float, so it stops advancing once i++ no longer changes it, which
            // happens above about 16777216.
            for (float i = thisValue; i < limit; i++)
                yield return i;
        }

        /// <summary>
        /// Loops over numbers from this number to to a specified limit, inclusive of the upper limit.
        /// </summary>
        /// <param name="thisValue">The number to loop from.</param>
        /// <param name="limit">The upper limit of the loop.</param>
        /// <returns>An loopable enumeration of all the numbers.</returns>
        public static IEnumerable<float> Through(this float thisValue, float limit)
        {
            for (float i = thisValue; i <= limit; i++)
                yield return i;
        }

        /// <summary>
        /// Loops over numbers from this number to to a specified limit, not inclusive of the upper limit.
        /// </summary>
        /// <param name="thisValue">The number to loop from.</param>
        /// <param name="limit">The upper limit of the loop.</param>
        /// <param name="step">The step to increase by.</param>
        /// <returns>An loopable enumeration of all the numbers.</returns>
        public static IEnumerable<float> To(this float thisValue, float limit, float step)
        {
            // The step must be greater than zero, or the condition never becomes false. Errors
            // from repeated float addition can also drop or keep the last value near the limit.
            for (float i = thisValue; i < limit; i += step)
                yield return i;
        }

        /// <summary>
        /// Loops over numbers from this number to to a specified limit, inclusive of the upper limit.
        /// </summary>
        /// <param name="thisValue">The number to loop from.</param>
        /// <param name="limit">The upper limit of the loop.</param>
        /// <param name="step">The step to increase by.</param>
        /// <returns>An loopable enumeration of all the numbers.</returns>
        public static IEnumerable<float> Through(this float thisValue, float limit, float step)
        {
            // The step must be greater than zero. Because of float addition errors, the limit is
            // included only if the accumulated sum lands on it exactly.
            for (float i = thisValue; i <= limit; i += step)
                yield return i;
        }

        /// <summary>
        /// Converts this value to 1 if it was zero before, or otherwise returns the normal value.
        /// </summary>
        /// <param name="thisValue">If this number is zero, 1 will be returned, otherwise this number will be returned.</param>
        /// <returns>Returns one if this number is zero, otherwise this number.</returns>
        public static float NotZero(this float thisValue)
        {
            // A zero value is replaced with 1 so the result can be used as a divisor.
            return (thisValue == 0 ? 1 : thisValue);
        }

        /// <summary>
        /// Converts this value to a string which is in scientific notation if necissary, but will otherwise have a fixed
        /// length to avoid issues with number formatting causing visual alignment issues.
        /// </summary>
        /// <param name="thisValue">The value of this number.</param>
        /// <param name="length">The length to set it to. Default is 3.</param>
        /// <param name="fixedPoint">Set the position of the fixed point (negative - 
        /// left to right, positive - right to left. Unset will automatically append
        /// the fixed point until it reaches the specified length.</param>
        /// <returns>A string that fits 3 characters and a decimal point.</returns>
        public static string ToStringSharp(this float thisValue, int length = 3, int fixedPoint = -1)
        {
            // d is the number of digits before the decimal point. It comes from fixedPoint when
            // that is given, otherwise from the base-10 logarithm, capped at length. For 12.5 with
            // a length of 3, floor(log10 12.5) + 1 = 2.
            var d = fixedPoint >= 0 ? (length - fixedPoint) : (Math.Max(0, XInt.OrAtMost(1 + (int)(System.Math.Floor(System.Math.Log(Math.Abs(thisValue), 10d))), length)));
            // The format gets d digit places before the point and is padded with zeros to length
            // digits, and the whole string is padded to length + 1 characters for alignment. For
            // 12.5 the format "#0.0" gives "12.5".
            return thisValue.ToString("0.".PadLeft(d + 1, '#').PadRight(length + 1, '0')).PadLeft(length + 1);
        }

        /// <summary>
        /// Rounds the specified number up or down to the nearest value.
        /// </summary>
        /// <returns>The value of the rounded number.</returns>
        /// <param name="thisValue">This value.</param>
        public static float Round(this float thisValue)
        {
            // Flooring after adding 0.5 rounds halves up, for values below zero as well. For 2.5
            // the result is 3, and for 2.4 it is 2.
            return (int)Math.Floor(thisValue + 0.5f);
        }

        /// <summary>
        /// Rounds the specified number up or down to the nearest value and typecasts it to an integer.
        /// </summary>
        /// <returns>The number as an integer value.</returns>
        /// <param name="thisValue">This value.</param>
        public static int RoundToInt(this float thisValue)
        {
            return (int)Math.Floor(thisValue + 0.5f);
        }

        /// <summary>
        /// Rounds the specified number down.
        /// </summary>
        /// <returns>The value of the rounded number.</returns>
        /// <param name="thisValue">This value.</param>
        public static float Floor(this float thisValue)
        {
            // The int cast holds only for values within the int range.
            return (int)Math.Floor(thisValue);
        }

        /// <summary>
        /// Rounds the specified number down and typecasts it to an integer.
        /// </summary>
        /// <returns>The number as an integer value.</returns>
        /// <param name="thisValue">This value.</param>
        public static int FloorToInt(this float thisValue)
        {
            return (int)Math.Floor(thisValue);
        }

        /// <summary>
        /// Rounds the specified number up.
        /// </summary>
        /// <returns>The value of the rounded number.</returns>
        /// <param name="thisValue">This value.</param>
        public static float Ceil(this float thisValue)
        {
            return (int)Math.Ceiling(thisValue);
        }

        /// <summary>
        /// Rounds the specified number up and typecasts it to an integer.
        /// </summary>
        /// <returns>The number as an integer value.</returns>
        /// <param name="thisValue">This value.</param>
        public static int CeilToInt(this float thisValue)
        {
            return (int)Math.Ceiling(thisValue);
        }

        /// <summary>
        /// Squareds the specified value.
        /// </summary>
        /// <returns>The squared.</returns>
        /// <param name="thisValue">This value.</param>
        public static float Squared(this float thisValue)
        {
            return thisValue * thisValue;
        }

        /// <summary>
        /// Gets the square root of the specified value.
        /// </summary>
        /// <returns>The square root.</returns>
        /// <param name="thisValue">This value.</param>
        public static float Sqrt(this float thisValue)
        {
            return (float)Math.Sqrt(thisValue);
        }

        /// <summary>
        /// If the source number is negative, returns negative one, if positive, returns positive one, and if it is
        /// zero, returns zero.
        /// </summary>
        /// <param name="thisValue">The number to sign.</param>
        /// <returns>Negative one, zero or positive one.</returns>
        public static float SignOrZero(this float thisValue)
        {
            if (thisValue < 0)
                return -1;
            else if (thisValue > 0)
                return 1;
            return 0; // returns zero for NaN as well.
        }

        /// <summary>
        /// If the source number is negative, returns negative one, otherwise returns positive one.
        /// </summary>
        /// <param name="thisValue">The number to get the sign for.</param>
        /// <returns>One, if the number is positive, otherwise negative one.</returns>
        public static float Sign(this float thisValue)
        {
            // (int)(-value - 1) is negative, and the shift gives -1, exactly when the value is
            // greater than -1 truncated toward zero, so any value above zero and zero itself end
            // up as 1. Then ~(-1) | 1 = 1, and ~0 | 1 = -1. For 0.5, -1.5 truncates to -1 and
            // gives 1; for -0.5, -0.5 truncates to 0 and gives -1; for 0 the result is 1.
            return (~((int)(-thisValue - 1f) >> 31) | 1);
        }

        /// <summary>
        /// If the source number is negative, returns true, otherwise returns false, NaN being positive
        /// </summary>
        /// <param name="thisValue">The number to get the sign for.</param>
        /// <returns>True, if the number is negative, otherwise false.</returns>
        public static bool SignBit(this float thisValue)
        {
            return thisValue < 0;
        }

        /// <summary>
        /// Clamps this value between 0 and 1.
        /// </summary>
        /// <param name="thisValue">The value to clamp</param>
        /// <returns>The value clamped to the range 0 - 1</returns>
        public static float Clamp(this float thisValue)
		{
			// The product value * (1 - value) is at least zero only inside 0..1, so after
			// subtracting 1 and truncating toward zero it gives 0 there and at most -1 outside,
			// and the shift turns that into a mask of 0 or -1. For 0.5 the product is 0.25, -0.75
			// truncates to 0 and the mask is 0; for 2 it is -2, -3 truncates to -3 and the mask is
			// -1.
			var ltzm = ((int)(thisValue * (1f - thisValue) - 1f) >> 31); // Is Less Than Zero Mask
			// Truncating the negated value gives a negative integer only when the value is at
			// least 1, so the sign bit of m means "clamp to 1". For 1.5, -1.5 truncates to -1; for
			// 0.5, -0.5 truncates to 0.
			var m = (int)(-thisValue);

            // Inside the range (ltzm + 1) is 1 and the value passes through; outside it is 0, so
            // the result is 1 if the value was at least 1, otherwise 0. For 2 that is 0 * 2 + 1 =
            // 1, and for -3 it is 0 * -3 + 0 = 0.
            return ((ltzm + 1) * thisValue) + (m >> 31 & 1);
        }

        /// <summary>
        /// Clamps this value between 0 and the limit.
        /// </summary>
        /// <param name="thisValue">The value to clamp</param>
        /// <param name="limit">The limit.</param>
        /// <returns>The value clamped to the range 0 - limit</returns>
        public static float Clamp(this float thisValue, float limit)
		{
			if (thisValue > limit)
				return limit;
			else if (thisValue < 0) 
				return 0;
            return thisValue;
        }

        /// <summary>
        /// Returns the specified number clamped between the specified minimum and maximum.
        /// </summary>
        /// <param name="thisValue">The value to clamp</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <returns>The specified value clamped between the specified minimum and maximum.</returns>
        public static float ClampBetween(this float thisValue, float min, float max)
        {
            return thisValue < min ? min : (thisValue > max) ? max : thisValue;
        }

        /// <summary>
        /// Returns the specified number pushed out to the nearest bound if it lies between them.
        /// </summary>
        /// <param name="thisValue">The value to clamp</param>
        /// <param name="lowerBound">The boundary when we begin to clamp it. 0 - 0.5.</param>
        /// <param name="upperBound">The boundary when we stop clamping it. >= 0.5.</param>
        /// <returns>The nearest bound if the value lies between them, otherwise the value.</returns>
        public static float ClampOutside(this float thisValue, float lowerBound, float upperBound)
        {
            // A value lying exactly halfway between the bounds goes to the upper bound. For 0.3
            // with bounds of 0.2 and 0.6, it goes to 0.2.
            if (thisValue >= lowerBound && thisValue <= upperBound)
                if (thisValue - lowerBound < upperBound - thisValue)
                    return lowerBound;
                else
                    return upperBound;
            return thisValue;
        }

        /// <summary>
        /// Gets the normal of the value between the specified bounds. 
        /// </summary>
        /// <param name="thisValue">The value to normalize.</param>
        /// <param name="min">The lower bound.</param>
        /// <param name="max">The upper bound.</param>
        /// <returns></returns>
        public static float NormalBetween(this float thisValue, float min, float max)
        {
            // Equal bounds return 0 instead of dividing by zero. For 7 between 5 and 9, the result
            // is 2 / 4 = 0.5.
            return max == min ? 0 : Clamp((thisValue - min) / (max - min));
        }

        /// <summary>
        /// Returns the fractional part of this value, wrapped into the range 0 - 1.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        public static float Repeat(this float thisValue)
        {
            // This subtracts the integer part, which truncates toward zero, and then adds 1 when
            // the fraction left is below zero. For 2.3 the result is 0.3; for -0.3 it is -0.3 + 1
            // = 0.7; for -1.3 it is -0.3 + 1 = 0.7; for -1 it is 0.
            var fraction = thisValue - (int)thisValue;
            return fraction < 0 ? fraction + 1 : fraction;
        }

        /// <summary>
        /// Repeat the specified thisValue and limit.
        /// </summary>
        /// <param name="thisValue">The input when shifted will skew between being greater or lesser than the limit. If they share a common next value then they will appear as if they are overlapping, because they are.</param>
        /// <param name="limit">The amount the number has to be to be clamped back to zero</param>
        public static float Repeat(this float thisValue, float limit)
        {
            // The C# % operator keeps the sign of the dividend, so a negative value gives a
            // negative remainder, and one limit is added to bring it back into 0..limit. For -0.5
            // with a limit of 10 the result is -0.5 + 10 = 9.5; for -15 it is -5 + 10 = 5; for -20
            // it is 0; for 0.5 the result is 0.5.
            var remainder = thisValue % limit;
            return remainder < 0 ? remainder + limit : remainder;
        }

        /// <summary>
        /// Returns the specified value which lies between the specified minimum and maximum.
        /// </summary>
        /// <param name="thisValue">The value to wrap.</param>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The maximum.</param>
        /// <returns></returns>
        public static float RepeatBetween(this float thisValue, float min, float max)
        {
            // When min is less than max, the value is shifted so min sits at zero, wrapped, and
            // shifted back. Otherwise the roles are mirrored and the wrap is measured down from
            // min. For 7 between 0 and 5, the result is 7 % 5 = 2.
            return min < max ? (thisValue - min).Repeat(max - min) + min : min - (thisValue - max).Repeat(min - max);
        }

        /// <summary>
        /// Returns the absolute value of this number.
        /// </summary>
        /// <returns>The absolute value.</returns>
        /// <param name="thisValue">This value.</param>
        public static float Abs(this float thisValue)
        {
            // This multiplies by the same +1 or -1 factor that Sign computes, so negative values
            // flip and zero or positive values stay. For -2.5 the factor is -1 and the result is
            // 2.5.
            return thisValue * (~((int)(-thisValue - 1f) >> 31) | 1);
        }

        /// <summary>
        /// Gets the maxium value between this value, and the specified value.
        /// </summary>
        /// <returns>The maxium value.</returns>
        /// <param name="thisValue">This value.</param>
        /// <param name="value">The value to compare this value with.</param>
        [Obsolete("Please use OrAtLeast() instead")]
        public static float Max(this float thisValue, float value)
        {
            return thisValue > value ? thisValue : value;
        }

        /// <summary>
        /// Gets the minimum value between this value, and the specified value.
        /// </summary>
        /// <returns>The minimum value.</returns>
        /// <param name="thisValue">This value.</param>
        /// <param name="value">The value to compare this value with.</param>
        [Obsolete("Please use OrAtMost() instead")]
        public static float Min(this float thisValue, float value)
        {
            return thisValue < value ? thisValue : value;
        }

        /// <summary>
        /// Gets this value if it's at least one, otherwise returns one.
        /// </summary>
        /// <returns>The maxium value.</returns>
        /// <param name="thisValue">This value.</param>
        public static float OrAtLeast1(this float thisValue)
        {
            // -(int)value is negative, giving a mask of 1, only when the truncated value is at
            // least 1. The result is then (value - 1) + 1 = value, and otherwise it is 0 + 1 = 1.
            // For 3.5 the result is 3.5; for 0.5 and for -2 it is 1.
            return (((-(int)thisValue >> 31) & 1) * (thisValue - 1)) + 1;
        }

        /// <summary>
        /// Gets this value if it's positive, but returns zero if this value is negative.
        /// </summary>
        /// <returns>The maxium value.</returns>
        /// <param name="thisValue">This value.</param>
        public static float OrAtLeast0(this float thisValue)
        {
            // (int)(value - 1) is negative only when value - 1 is -1 or less, which means the
            // value is zero or below. The factor is then -1 + 1 = 0 and the result is 0; otherwise
            // the factor is 1 and the value passes through. For -0.5, -1.5 truncates to -1 and
            // gives 0; for 0.5, -0.5 truncates to 0 and keeps 0.5.
            return thisValue * (((int)(thisValue - 1) >> 31) + 1);
        }

        /// <summary>
        /// Gets this value if it's negative, but returns zero if this value is positive.
        /// </summary>
        /// <returns>The minimum value.</returns>
        /// <param name="thisValue">This value.</param>
        public static float OrAtMost0(this float thisValue)
        {
            // This uses the same test as OrAtLeast0, but with the mask reduced to 0 or 1, so
            // values at or below zero pass through and positive values become 0. For 0.5 the
            // result is 0; for -0.5 it is -0.5.
            return thisValue * (((int)(thisValue - 1.0f) >> 31) & 1);
        }

        /// <summary>
        /// Gets this value if it's at most one, otherwise returns one.
        /// </summary>
        /// <returns>The minimum value.</returns>
        /// <param name="thisValue">This value.</param>
        public static float OrAtMost1(this float thisValue)
        {
            // The mask is 1 when value - 2 truncates to a negative number, which happens for
            // values below 2. But for values from 1 up to 2, (value - 1) is between 0 and 1, and
            // multiplying through the mask leaves the result at 1. For 0.5 the result is -0.5 + 1
            // = 0.5; for 1.5 the mask is 0 and the result is 1; for 1.0 it is 0 + 1 = 1.
            return ((thisValue - 1) * (((int)(thisValue - 2) >> 31) & 1)) + 1;
        }

        /// <summary>
        /// Gets the highest value this or the specified number.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="lowerBound">The lower-bound value.</param>
        public static float OrAtLeast(this float thisValue, float lowerBound)
        {
            // mod is the signed difference from the bound. Its truncation trick only holds while
            // the difference fits in the int range, because an out-of-range float-to-int cast in
            // C# has no defined result.
            var mod = (thisValue -= lowerBound);
            // The factor is 0 when mod is zero or below and 1 when it is above zero, so the result
            // is lowerBound + max(mod, 0). For 3 with a bound of 5 the result is 5 + 0 = 5; for 7
            // it is 5 + 2 = 7.
            return lowerBound + mod * (((int)(mod - 1) >> 31) + 1);
        }

        /// <summary>
        /// Gets the lowest value of this or the specified number.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="upperBound">The higher-bound value.</param>
        public static float OrAtMost(this float thisValue, float upperBound)
        {
            var mod = thisValue -= upperBound;
            // The mask is 1 when mod is zero or below, so the result is upperBound + min(mod, 0).
            // For 7 with a bound of 5 the result is 5; for 3 it is 5 - 2 = 3.
            return upperBound + mod * ((int)(mod - 1) >> 31 & 1);
        }

        /// <summary>
        /// Gets the normalized distance from a center reference.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="center">The center.</param>
        public static float GetNormalizedDistance(this float thisValue, float center)
        {
            // The center must lie strictly between 0 and 1. Both ends then map to 1 and the center
            // maps to 0. For a center of 0.25, both 1 and 0 give 1.
            if (thisValue > center)
                return (thisValue - center) / (1f - center);
            else return (center - thisValue) / center;
        }

        /// <summary>
        /// Gets the normalized distance from a center reference.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="center">The center.</param>
        /// <param name="negativeUnitSize">The size of one unit below center.</param>
        /// <param name="positiveUnitSize">The size of one unit above center..</param>
        public static float GetNormalizedDistance(this float thisValue, float center, float negativeUnitSize, float positiveUnitSize)
        {
            // The unit sizes must be nonzero. They let the two sides of the center be scaled
            // differently.
            if (thisValue > center)
                return (thisValue - center) / positiveUnitSize;
            else return (center - thisValue) / negativeUnitSize;
        }

        /// <summary>
        /// Gets the absolute value of the distance between this value and the specified value.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="value">The value.</param>
        public static float GetDistance(this float thisValue, float value)
        {
            if (thisValue > value)
                return thisValue - value;
            else
                return value - thisValue;
        }

        /// <summary>
        /// Returns the absolute magnitude of distance to a value. 
        /// </summary>
        /// <param name="thisValue">A value representing a location on a circle.</param>
        /// <param name="value">Another value representing a location on a circle.</param>
        /// <param name="circleSize">The size of the circle, it is the max minus the min, so if your wrapped space ranges from -2 to 2 then your circleSize is 4.</param>
        /// <returns>Returns the result with a positive sign normally, but it's possible for pi to equate as -pi with the way that floating points work when shifted.</returns>
        public static float GetCircularDistance(this float thisValue, float value, float circleSize)
        {
            // This takes the shorter of the direct gap and the gap that wraps once around the
            // circle. It assumes both points lie within the same one-circle span. For 0.5 and 3.5
            // on a circle of 4, the direct gap is 3 and the wrapped gap is 0.5 + 4 - 3.5 = 1, so
            // the result is 1.
            return thisValue > value ? (thisValue - value).OrAtMost(((value + circleSize) - thisValue)) : (value - thisValue).OrAtMost(((thisValue + circleSize) - value));
        }

        /// <summary>
        /// Determines whether this value is between the two specified values, which are not included in the range.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="greaterThan">The lower limit, the value must be greater than this.</param>
        /// <param name="lessThan">The upper limit, the value must be less than this.</param>
        public static bool IsBetween(this float thisValue, float greaterThan, float lessThan)
        {
            return thisValue > greaterThan && thisValue < lessThan;
        }

        /// <summary>
        /// Determines whether this value is between the two specified values, including them.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="greaterThanOrEqual">The lower limit, the value must be greater than or equal to this.</param>
        /// <param name="lessThanOrEqual">The upper limit, the value must be less than or equal to this.</param>
        public static bool IsBetweenOrEqual(this float thisValue, float greaterThanOrEqual, float lessThanOrEqual)
        {
            return thisValue >= greaterThanOrEqual && thisValue <= lessThanOrEqual;
        }

        /// <summary>
        /// Determines whether this value approximates the specified value given a threshold of distance that it can be within.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="value">The value to compare this with.</param>
        /// <param name="threshold">The minimum threshold difference between the two values, inclusive.</param>
        /// <returns>True if the value is eqilivant or lessenthan the threshold, otherwise false.</returns>
        public static bool Aproximates(this float thisValue, float value, float threshold)
        {
            return thisValue.GetDistance(value) <= threshold;
        }

        /// <summary>
        /// Determines whether this value approximates the specified value given a threshold of distance that it can be within.
        /// </summary>
        /// <param name="thisValue">A value representing a location on a circle.</param>
        /// <param name="value">Another value representing a location on a circle.</param>
        /// <param name="threshold">The threshold.</param>
        /// <param name="circleSize">The size of the circle, it is the max minus the min, so if your wrapped space ranges from -2 to 2 then your circleSize is 4..</param>
        /// <returns>True if the value is eqilivant or lessenthan the threshold, otherwise false.</returns>
        public static bool AproximatesCircularly(this float thisValue, float value, float threshold, float circleSize)
        {
            return thisValue.GetCircularDistance(value, circleSize) <= threshold;
        }

        /// <summary>
        /// Moves this value towards the specified value by a length.
        /// </summary>
        /// <returns>The towards.</returns>
        /// <param name="thisValue">This value.</param>
        /// <param name="value">The value.</param>
        /// <param name="maxDistanceDelta">The maximum amount to move by.</param>
        public static float MoveTowards(this float thisValue, float value, float maxDistanceDelta)
        {
            // If the target is within maxDistanceDelta, the result lands exactly on it, so
            // repeated calls settle on the target without overshooting.
            if (thisValue - maxDistanceDelta > value)
                return thisValue - maxDistanceDelta;
            if (thisValue + maxDistanceDelta < value)
                return thisValue + maxDistanceDelta;
            return value;
        }

        /// <summary>
        /// Produced a smoothly interpolated value between this value and the specified value.
        /// </summary>
        /// <returns>The value of the lerped result.</returns>
        /// <param name="thisValue">This value.</param>
        /// <param name="value">The value to interpolate with.</param>
        /// <param name="amount">The amount.</param>
        public static float Lerp(this float thisValue, float value, float amount)
        {
            // The amount is not clamped, so values outside 0..1 extrapolate beyond the two ends.
            return (float)(thisValue + (value - thisValue) * amount);
        }

        /// <summary>
        /// Gets the half of this value.
        /// </summary>
        /// <returns>The half.</returns>
        /// <param name="thisValue">This value.</param>
        public static float Half(this float thisValue)
        {
            return thisValue * 0.5f;
        }

        /// <summary>
        /// Gets the double of this value.
        /// </summary>
        /// <returns>The double.</returns>
        /// <param name="thisValue">This value.</param>
        public static float Double(this float thisValue)
        {
            return thisValue * 2f;
        }

        /// <summary>
        /// This clamps high-magnitude values between one and negative one, and represents them all, with a  vertical asymtote at zero. This means that when 1 would be normal it's actually 1/2, when 2 would be normal it's 2/3. Same goes for the negative, 1 would be -1/2, 2 would be -2/3, 3 would be -3/4, 4 would be -4/5. For values between 1 and 2, it would be 1/2 to 2/3, for values 2 to 3 it would be 2/3 to 3/4, and so on.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        public static float InjectiveClamp(this float thisValue)
        {
            // This is x / (x + 1), mirrored for negative values. It rises steadily toward 1
            // without reaching it. For 3 the result is 1 - 1/4 = 0.75.
            return thisValue > 0 ? 1 - (1 / (thisValue + 1)) : -(1 - 1 / ((-thisValue) + 1));
        }

        /// <summary>
        /// This clamps high-magnitude values between one and negative one, and represents them all, with a  vertical asymtote at zero. This means that when 1 would be normal it's actually 1/2, when 2 would be normal it's 2/3. Same goes for the negative, 1 would be -1/2, 2 would be -2/3, 3 would be -3/4, 4 would be -4/5. For values between 1 and 2, it would be 1/2 to 2/3, for values 2 to 3 it would be 2/3 to 3/4, and so on.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="valueAtOne">The value at 1. When it's 1/2 it can represent infinity in one giant sweep. When it's 2/3, the
        /// slope of the bend will double. If it's 3/4, it will be triple the original slope.</param>
        public static float InjectiveClamp(this float thisValue, float valueAtOne)
        {
            // These checks keep the scale v / (1 - v) finite and positive.
            if (valueAtOne >= 1)
                throw new ArgumentOutOfRangeException("valueAtOne must be less than 1, got " + valueAtOne);
            if (valueAtOne <= 0)
                throw new ArgumentOutOfRangeException("valueAtOne must be greater than 0, got " + valueAtOne);
            // The scale v / (1 - v) maps an input of 1 to valueAtOne. For 2/3 the scale is 2, so
            // the input becomes 2 and the result is 2/3.
            return InjectiveClamp(thisValue * (1 / (1 - valueAtOne) - 1));
        }

        /// <summary>
        /// This clamps high-magnitude values to dip in close to the specified min and max, but it nevere reaches them.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The max value.</param>
        public static float InjectiveClampBetween(this float thisValue, float min, float max)
        {
            if (min == max)
                throw new ArgumentOutOfRangeException("min and max must not be equal, but they're both " + min);
            // The range is centered and halved so that the bounds map to plus and minus 1 before
            // the curve is applied. For 0..10 with an input of 10, (10 - 5) / 5 = 1 and the result
            // is 0.5 * 5 + 5 = 7.5.
            var half = (max - min) / 2;
            var average = min + half;
            return InjectiveClamp((thisValue - average) / half) * half + average;
        }

        /// <summary>
        /// This clamps high-magnitude values to dip in close to the specified min and max, but it nevere reaches them.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The max value.</param>
        /// <param name="valueAtMax">The value at the max point, where zero is the min, and one is the max point. This is the rate at which the function converges upon max.</param>
        public static float InjectiveClampBetween(this float thisValue, float min, float max, float valueAtMax)
        {
            if (min == max)
                throw new ArgumentOutOfRangeException("min and max must not be equal, but they're both " + min);
            var half = (max - min) / 2;
            var average = min + half;
            return InjectiveClamp((thisValue - average) / half, valueAtMax) * half + average;
        }

        /// <summary>
        /// Transforms the distribution evenly curving a linear distribution between 0 and 1.
        /// </summary>
        /// <returns>The intensity.</returns>
        /// <param name="number">This number normalized between the range 0.0f and 1.0f</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// amount is not positive.
        /// - or -
        /// number is less than 0.
        /// - or -
        /// number is greater than 1.
        /// </exception>
        public static float Intensify(this float number, float amount)
        {
            if (number < 0 || number > 1)
            {
                throw new ArgumentOutOfRangeException("Number must be normalized between 0 and 1, but it's " + number);
            }
            else if (amount <= 0)
            {
                throw new ArgumentOutOfRangeException("Amount must be greater than 0, but it's " + amount);
            }

            // With a = 1/amount, the curve (a*a + a) / (1 + a - n) - a is 0 when n is 0 and
            // exactly 1 when n is 1. For an amount of 1, an n of 0.5 gives 2 / 1.5 - 1 ≈ 0.333.
            amount = 1 / amount;
            return (amount * amount + amount) / (1 + amount - number) - amount;
        }

        /// <summary>
        /// Transforms the distribution evenly curving a linear distribution between 0 and the limit.
        /// </summary>
        /// <returns>The intensity.</returns>
        /// <param name="number">This number normalized between the range 0.0f and the limit.</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        /// <param name="limit">The maximum value that number can be.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// amount is not positive.
        /// - or -
        /// number is less than 0.
        /// - or -
        /// number is greater than limit.
        /// </exception>
        public static float Intensify(this float number, float amount, float limit)
        {
            if (number < 0 || number > limit)
            {
                throw new ArgumentOutOfRangeException("Number must be normalized between 0 and " + limit + "(limit), but it's " + number);
            }
            else if (amount <= 0)
            {
                throw new ArgumentOutOfRangeException("Amount must be greater than 0, but it's " + amount);
            }

            // With a = limit/amount, the input 0 still gives 0 and the input limit gives 1. The
            // result therefore spans 0..1, not 0..limit.
            amount = limit / amount;
            return ((amount * amount + amount * limit) / (limit + amount - number) - amount) / limit;
        }

        /// <summary>
        /// Like Intensify(), except that results are normalized so that both max and min hit at their respective ends.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and 1.0f</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        public static float ClimbAndFall(this float number, float amount)
        {
            // This subtracts the curve from the straight line, so the result is 0 at both ends.
            return number - Intensify(number, amount);
        }

        /// <summary>
        /// Like Intensify(), except that results are normalized so that both max and min hit at their respective ends.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and the limit.</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        /// <param name="limit">The maximum value that number can be.</param>
        public static float ClimbAndFall(this float number, float amount, float limit)
        {
            return number / limit - Intensify(number, amount, limit);
        }

        /// <summary>
        /// The first half of the phasing starts moving a small distance at first and speeds up, and the second
        /// half starts moving a larger distance then slows down till the end of the phase, which matches the max.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and 1.0f</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        public static float GlideAndStall(this float number, float amount)
        {
            // The result is 1 at both ends, where the curve and the line meet.
            return (1 + Intensify(number, amount) - number);
        }

        /// <summary>
        /// The first half of the phasing starts moving a small distance at first and speeds up, and the second
        /// half starts moving a larger distance then slows down till the end of the phase, which matches the max.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and the limit.</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        /// <param name="limit">The maximum value that number can be.</param>
        public static float GlideAndStall(this float number, float amount, float limit)
        {
            return 1 + Intensify(number, amount, limit) - number / limit;
        }

        /// <summary>
        /// Each half of the phasing starts moving a small distance at first and speeds up, and results
        /// range from 0.0f to 1.0f, with that between as a range of intensity between two rates.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and 1.0f</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        public static float GlideAndFall(this float number, float amount)
        {
            // The result runs from 1 down to 0.
            return 1 - Intensify(number, amount);
        }

        /// <summary>
        /// Each half of the phasing starts moving a small distance at first and speeds up, and results
        /// range from 0.0f to 1.0f, with that between as a range of intensity between two rates.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and the limit.</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        /// <param name="limit">The maximum value that number can be.</param>
        public static float GlideAndFall(this float number, float amount, float limit)
        {
            return 1 - Intensify(number, amount, limit);
        }

        /// <summary>
        /// Like Intensify(), except the rate of movement is smoothly changed between two.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and 1.0f</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        public static float JumpAndFly(this float number, float amount)
        {
            // Feeding the mirrored input and flipping the result runs from 0 up to 1.
            return 1 - Intensify(1 - number, amount);
        }

        /// <summary>
        /// Like Intensify(), except the rate of movement is smoothly changed between two.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and the limit.</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        /// <param name="limit">The maximum value that number can be.</param>
        public static float JumpAndFly(this float number, float amount, float limit)
        {
            return 1 - Intensify(limit - number, amount, limit);
        }

        /// <summary>
        /// Like Intensify(), except flipped relative to its bounds, so that it dips in the middle
        /// and proceeds near the end with a sharp quick jump.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and 1.0f</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        public static float Sink(this float number, float amount)
        {
            // The result runs from 1 at the start down to 0 at the end.
            return Intensify(1 - number, amount);
        }

        /// <summary>
        /// Like Intensify(), except flipped relative to its bounds, so that it dips in the middle
        /// and proceeds near the end with a sharp quick jump.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and the limit.</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        /// <param name="limit">The maximum value that number can be.</param>
        public static float Sink(this float number, float amount, float limit)
        {
            return Intensify(limit - number, amount, limit);
        }

        /// <summary>
        /// Like Intensify(), except the speed discretely jumps only to rise up to match the distance as it approaches
        /// the middle, where it maxes and starts gliding for the rest of the path.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and 1.0f</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        public static float JumpAndGlide(this float number, float amount)
        {
            // At 0 the result is 2 - 2 * (0 + 1) = 0, and at 1 it is 2 - 2 * (1 + 0) = 0.
            return 2 - ((number + Intensify(1 - number, amount)) * 2);
        }

        /// <summary>
        /// Like Intensify(), except the speed discretely jumps only to rise up to match the distance as it approaches
        /// the middle, where it maxes and starts gliding for the rest of the path.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and the limit.</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        /// <param name="limit">The maximum value that number can be.</param>
        public static float JumpAndGlide(this float number, float amount, float limit)
        {
            return 2 - ((number / limit + Intensify(limit - number, amount, limit)) * 2);
        }

        /// <summary>
        /// Like Intensify(), except the rate of movement is gradually changed between two.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and 1.0f</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        public static float FallAndClimb(this float number, float amount)
        {
            // At both ends the result is 1.
            return number + Intensify(1 - number, amount);
        }

        /// <summary>
        /// Like FallAndClimb, except a larger limit can be specified for how high it may go on the y-axis.
        /// </summary>
        /// <param name="number">This number normalized between the range 0.0f and the limit.</param>
        /// <param name="amount">The multiplier for this effect. The great the multiplier the greater the effect.</param>
        /// <param name="limit">The maximum value that number can be.</param>
        public static float FallAndClimb(this float number, float amount, float limit)
        {
            return number / limit + Intensify(limit - number, amount, limit);
        }

        /// <summary>
        /// Writes the binary representation of a float to the current position of a byte array
        /// and advances the position by 4.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="bytes">The array of bytes.</param>
        /// <param name="i">The position in bytes to start.</param>
        public static void Write(this float thisValue, byte[] bytes, ref int i)
        {
            // The copy is in the machine's byte order. It throws if fewer than 4 bytes remain from
            // i, and in that case i is left unchanged.
            Buffer.BlockCopy(new float[] { thisValue }, 0, bytes, i, 4);
            i += 4;
        }

        /// <summary>
        /// Writes the binary representation of a float to the start of a byte array.
        /// </summary>
        /// <param name="thisValue">This value.</param>
        /// <param name="bytes">The array of bytes.</param>
        public static void Write(this float thisValue, byte[] bytes)
        {
            // The buffer must hold at least 4 bytes. Only the first 4 bytes are overwritten.
            Buffer.BlockCopy(new float[] { thisValue }, 0, bytes, 0, 4);
        }
    }
}
