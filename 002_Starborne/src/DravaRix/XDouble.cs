/*
 * Extends double with rounding, clamping, wrapping, distance, range, easing-curve and byte-writing
 * helpers, all as stateless static extension methods. Several clamps and sign tests avoid branches
 * by casting to int and shifting right 31 bits, which turns a negative int into -1 and any other
 * int into 0, so they hold only while the value fits in an int. Every easing curve routes through
 * Intensify, which maps [0, 1] (or [0, limit]) onto [0, 1] and throws outside it, so each curve
 * inherits those checks.
 */
using System;
using System.Collections.Generic;

namespace DravaRix
{
    public static class XDouble
    {
        public static double Round(this double i, int nearest)
        {
            // For a positive multiple of 10, adds half of nearest and floors the quotient before
            // scaling back, so 47 with nearest 10 gives floor(5.2) * 10 = 50.
            return nearest % 10 != 0 && nearest > 0 ? i : Math.Floor((i + nearest / 2.0) / nearest) * nearest;
        }

        public static string ToStringRoman(this double number)
        {
            // Narrows to float first, so precision beyond float is dropped.
            return XFloat.ToStringRoman((float)number);
        }

        public static IEnumerable<double> To(this double thisValue, double limit)
        {
            // Lazily yields from thisValue upward in steps of 1, excluding limit: 1.5.To(4) gives
            // 1.5, 2.5, 3.5.
            for (double i = thisValue; i < limit; i++)
                yield return i;
        }

        public static IEnumerable<double> Through(this double thisValue, double limit)
        {
            for (double i = thisValue; i <= limit; i++)
                yield return i;
        }

        public static IEnumerable<double> To(this double thisValue, double limit, double step)
        {
            // Values come from repeated addition of step, so fractional steps can gather rounding
            // error near limit.
            for (double i = thisValue; i < limit; i += step)
                yield return i;
        }

        public static IEnumerable<double> Through(this double thisValue, double limit, double step)
        {
            for (double i = thisValue; i <= limit; i += step)
                yield return i;
        }

        public static double NotZero(this double thisValue)
        {
            return thisValue == 0 ? 1 : thisValue;
        }
        public static string ToStringSharp(this double thisValue, int length = 3, int fixedPoint = -1)
        {
            // sharps is the count of integer digit positions: with fixedPoint given, length minus
            // the wanted decimals; otherwise the integer digit count from log10, kept between 1
            // and length. For 12.345 with length 3, floor(log10) is 1, so sharps is 2.
            int sharps = fixedPoint >= 0
                ? length - fixedPoint
                : Math.Max(1, (1 + (int)Math.Floor(Math.Log(thisValue, 10))).OrAtMost(length));

            // For sharps 2 and length 3 this builds "#0.0", so 12.345 prints as "12.3" and 5
            // (sharps 1) as "5.00"; the padded result is length + 1 wide, counting the decimal
            // point.
            string format = "0.".PadLeft(sharps + 1, '#').PadRight(length + 1, '0');

            return thisValue.ToString(format).PadLeft(length + 1);
        }

        /// <summary>
        /// This adds 0.5 and then floors, so -1.2 gives -1 and 2.5 gives 3.
        /// </summary>
        public static double Round(this double thisValue) { return (int)Math.Floor(thisValue + .5); }
        public static int RoundToInt(this double thisValue) { return (int)Math.Floor(thisValue + .5); }
        public static double Floor(this double thisValue) { return (int)Math.Floor(thisValue); }
        public static int FloorToInt(this double thisValue) { return (int)Math.Floor(thisValue); }
        /// <summary>
        /// Truncation moves toward zero, so only a value above its truncation needs + 1; -1.5
        /// truncates to -1, not below it, giving -1.
        /// </summary>
        public static double Ceil(this double thisValue) { var i = (int)thisValue; return i < thisValue ? i + 1 : i; }
        public static int CeilToInt(this double thisValue) { var i = (int)thisValue; return i < thisValue ? i + 1 : i; }
        public static double Squared(this double thisValue) { return thisValue * thisValue; }
        public static double Sqrt(this double thisValue) { return Math.Sqrt(thisValue); }
        /// <summary>
        /// (int)(-thisValue - 1) is negative when thisValue &gt;= 0, the shift makes it -1 and
        /// ~(-1) | 1 yields 1; for negatives the shift gives 0 and ~0 | 1 yields -1. Zero is tested
        /// first and returns 0.
        /// </summary>
        public static double SignOrZero(this double thisValue) { return thisValue == 0 ? 0 : (~((int)(-thisValue - 1) >> 31)) | 1; }
        /// <summary>
        /// Same bit trick without the zero test, so 0 gives 1.
        /// </summary>
        public static double Sign(this double thisValue) { return (~((int)(-thisValue - 1) >> 31)) | 1; }
        public static bool SignBit(this double thisValue) { return thisValue < 0; }
        /// <summary>
        /// Branch-free clamp to [0, 1]. The first factor is 1 only when thisValue * (1 - thisValue)
        /// - 1 truncates to 0, which happens strictly between 0 and 1; the added term is 1 only
        /// when thisValue &gt;= 1. So 1.5 gives 0 * 1.5 + 1 = 1, 0.3 gives 0.3 and -2 gives 0.
        /// </summary>
        public static double Clamp(this double thisValue) { return (((int)(thisValue * (1 - thisValue) - 1) >> 31) + 1) * thisValue + ((((int)-thisValue) >> 31) & 1); }
        public static double Clamp(this double thisValue, double limit) { return thisValue > limit ? limit : (thisValue < 0 ? 0 : thisValue); }
        public static double ClampBetween(this double thisValue, double min, double max) { return thisValue < min ? min : (thisValue > max ? max : thisValue); }
        /// <summary>
        /// Values inside the closed range go to the nearer bound, ties to upperBound: with 0 and
        /// 10, 3 becomes 0 and 5 becomes 10. Values outside are returned unchanged.
        /// </summary>
        public static double ClampOutside(this double thisValue, double lowerBound, double upperBound) { return !(thisValue < lowerBound) && !(thisValue > upperBound) ? (thisValue - lowerBound < upperBound - thisValue ? lowerBound : upperBound) : thisValue; }
        /// <summary>
        /// Maps min to 0 and max to 1, then clamps; 15 between 10 and 20 gives 0.5.
        /// </summary>
        public static double NormalBetween(this double thisValue, double min, double max) { return ((thisValue - min) / (max - min)).Clamp(); }
        /// <summary>
        /// % keeps the sign of the dividend, so a negative remainder gets 1 added. For example,
        /// -0.25 becomes 0.75.
        /// </summary>
        public static double Repeat(this double thisValue) { return thisValue % 1 + (thisValue % 1 < 0 ? 1 : 0); }
        /// <summary>
        /// Wraps into [0, limit) for a positive limit: -30 with 360 gives 330.
        /// </summary>
        public static double Repeat(this double thisValue, double limit) { return thisValue % limit + (thisValue % limit < 0 ? limit : 0); }
        /// <summary>
        /// With min below max, 370 between 0 and 360 gives 10. With min above max the range runs
        /// down from min: min 360, max 0 and value 10 give 350.
        /// </summary>
        public static double RepeatBetween(this double thisValue, double min, double max) { return !(min < max) ? min - (thisValue - max).Repeat(min - max) : (thisValue - min).Repeat(max - min) + min; }
        public static double Abs(this double thisValue) { return thisValue * ((~((int)(-thisValue - 1) >> 31)) | 1); }
        [Obsolete("Please use OrAtLeast() instead")]
        public static double Max(this double thisValue, double value) { return thisValue > value ? thisValue : value; }
        [Obsolete("Please use OrAtMost() instead")]
        public static double Min(this double thisValue, double value) { return thisValue < value ? thisValue : value; }
        /// <summary>
        /// The mask is 1 when the truncated value is at least 1, else 0, so 0.5 yields 1 and 2.5
        /// yields 2.5.
        /// </summary>
        public static double OrAtLeast1(this double thisValue) { return (-(int)thisValue >> 31 & 1) * (thisValue - 1) + 1; }
        /// <summary>
        /// The factor is 0 when thisValue - 1 truncates to -1 or lower, covering 0 and every
        /// negative; values between 0 and 1 truncate to 0 and pass through.
        /// </summary>
        public static double OrAtLeast0(this double thisValue) { return thisValue * (((int)(thisValue - 1) >> 31) + 1); }
        public static double OrAtMost0(this double thisValue) { return thisValue * ((int)(thisValue - 1) >> 31 & 1); }
        /// <summary>
        /// The mask is 1 only for values below 1; from 1 upward the result is 1.
        /// </summary>
        public static double OrAtMost1(this double thisValue) { return (thisValue - 1) * ((int)(thisValue - 2) >> 31 & 1) + 1; }
        public static double OrAtLeast(this double thisValue, double lowerBound) { return thisValue > lowerBound ? thisValue : lowerBound; }
        public static double OrAtMost(this double thisValue, double upperBound) { return thisValue < upperBound ? thisValue : upperBound; }
        //ranges from 0 to 1 on each side, supplied value must be normalized
        public static double GetNormalizedDistance(this double thisValue, double center) { return thisValue > center ? (thisValue - center) / (1 - center) : (center - thisValue) / center; }
        public static double GetNormalizedDistance(this double thisValue, double center, double negativeUnitSize, double positiveUnitSize) { return thisValue > center ? (thisValue - center) / positiveUnitSize : (center - thisValue) / negativeUnitSize; }
        public static double GetDistance(this double thisValue, double value) { return thisValue > value ? thisValue - value : value - thisValue; }
        /// <summary>
        /// Takes the shorter of the direct gap and the wrap-around gap: 350 and 10 on a 360 circle
        /// give 20.
        /// </summary>
        public static double GetCircularDistance(this double thisValue, double value, double circleSize) { return (thisValue > value ? (thisValue - value).OrAtMost(value + circleSize - thisValue) : (value - thisValue).OrAtMost(thisValue + circleSize - value)); }
        public static bool IsBetween(this double thisValue, double greaterThan, double lessThan) { return thisValue > greaterThan && thisValue < lessThan; }
        public static bool IsBetweenOrEqual(this double thisValue, double greaterThanOrEqual, double lessThanOrEqual) { return thisValue >= greaterThanOrEqual && thisValue <= lessThanOrEqual; }
        public static bool Aproximates(this double thisValue, double value, double threshold) { return thisValue.GetDistance(value) <= threshold; }
        public static bool AproximatesCircularly(this double thisValue, double value, double threshold, double circleSize) { return thisValue.GetCircularDistance(value, circleSize) <= threshold; }
        /// <summary>
        /// Steps by at most maxDistanceDelta, landing exactly on value when within reach: 9 toward
        /// 10 by 3 gives 10.
        /// </summary>
        public static double MoveTowards(this double thisValue, double value, double maxDistanceDelta) { return thisValue - maxDistanceDelta > value ? thisValue - maxDistanceDelta : thisValue + maxDistanceDelta < value ? thisValue + maxDistanceDelta : value; }
        public static double Lerp(this double thisValue, double value, double amount) { return thisValue + (value - thisValue) * amount; }
        public static double Half(this double thisValue) { return thisValue * .5; }
        public static double Double(this double thisValue) { return thisValue * 2; }
        /// <summary>
        /// Squeezes every input into (-1, 1), keeping order and 0 at 0; 1 maps to 0.5, 3 to 0.75,
        /// -1 to -0.5.
        /// </summary>
        public static double InjectiveClamp(this double thisValue) { return thisValue > 0 ? 1 - (1 / (thisValue + 1)) : -(1 - (1 / (1 - thisValue))); }
        /// <summary>
        /// Scales the input by valueAtOne / (1 - valueAtOne) so 1 maps to valueAtOne; 0.75 gives a
        /// factor of 3.
        /// </summary>
        public static double InjectiveClamp(this double thisValue, double valueAtOne) { return valueAtOne >= 1 ? throw new ArgumentOutOfRangeException("valueAtOne must be less than 1, got " + valueAtOne) : valueAtOne <= 0 ? throw new ArgumentOutOfRangeException("valueAtOne must be greater than 0, got " + valueAtOne) : (thisValue * ((1 / (1 - valueAtOne)) - 1)).InjectiveClamp(); }
        /// <summary>
        /// Centers on the midpoint, measures in half-ranges, squeezes, then scales back, so results
        /// stay inside (min, max); with 0 and 10, the input 10 maps to 7.5.
        /// </summary>
        public static double InjectiveClampBetween(this double thisValue, double min, double max) { return min == max ? throw new ArgumentOutOfRangeException("min and max must not be equal, but they're both " + min) : ((thisValue - (min + ((max - min) * .5))) / ((max - min) * .5)).InjectiveClamp() * ((max - min) * .5) + (min + ((max - min) * .5)); }
        public static double InjectiveClampBetween(this double thisValue, double min, double max, double valueAtMax) { return min == max ? throw new ArgumentOutOfRangeException("min and max must not be equal, but they're both " + min) : ((thisValue - (min + ((max - min) * .5))) / ((max - min) * .5)).InjectiveClamp(valueAtMax) * ((max - min) * .5) + (min + ((max - min) * .5)); }
        /// <summary>
        /// With a = 1 / amount the curve runs from 0 at 0 to 1 at 1, bending further below the
        /// diagonal as amount grows: at 0.5, amount 1 gives about 0.333 and amount 2 gives 0.25.
        /// </summary>
        public static double Intensify(this double number, double amount) { if (!(number >= 0 && number <= 1)) throw new ArgumentOutOfRangeException("Number must be normalized between 0 and 1"); else if (!(amount > 0)) throw new ArgumentOutOfRangeException("Amount must be greater than 0"); else { amount = 1 / amount; return ((amount * amount) + amount) / (1 + amount - number) - amount; } }
        /// <summary>
        /// Same curve over [0, limit] with a = limit / amount, still returning [0, 1]; limit 10,
        /// amount 1 and number 5 give 20 / 15 - 1, about 0.333.
        /// </summary>
        public static double Intensify(this double number, double amount, double limit) { if (!(number >= 0 && number <= limit)) throw new ArgumentOutOfRangeException("Number must be normalized between 0 and " + limit + "(limit)"); else if (!(amount > 0)) throw new ArgumentOutOfRangeException("Amount must be greater than 0"); else { amount = limit / amount; return ((amount * amount) / limit + amount) / (limit + amount - number) - amount / limit; } }
        /// <summary>
        /// Zero at both ends and positive between, since the curve lies below the diagonal.
        /// </summary>
        public static double ClimbAndFall(this double number, double amount) { return number - number.Intensify(amount); }
        public static double ClimbAndFall(this double number, double amount, double limit) { return number / limit - number.Intensify(amount, limit); }
        /// <summary>
        /// 1 at both ends, dipping in between.
        /// </summary>
        public static double GlideAndStall(this double number, double amount) { return 1 + number.Intensify(amount) - number; }
        public static double GlideAndStall(this double number, double amount, double limit) { return 1 + number.Intensify(amount, limit) - number / limit; }
        public static double GlideAndFall(this double number, double amount) { return 1 - number.Intensify(amount); }
        public static double GlideAndFall(this double number, double amount, double limit) { return 1 - number.Intensify(amount, limit); }
        /// <summary>
        /// Mirrors the input, rising from 0 at 0 to 1 at 1.
        /// </summary>
        public static double JumpAndFly(this double number, double amount) { return 1 - (1 - number).Intensify(amount); }
        public static double JumpAndFly(this double number, double amount, double limit) { return 1 - (limit - number).Intensify(amount, limit); }
        public static double Sink(this double number, double amount) { return (1 - number).Intensify(amount); }
        public static double Sink(this double number, double amount, double limit) { return (limit - number).Intensify(amount, limit); }
        /// <summary>
        /// Zero at both ends, as the inner sum is 1 at 0 and at 1.
        /// </summary>
        public static double JumpAndGlide(this double number, double amount) { return 2 - (number + (1 - number).Intensify(amount)) * 2; }
        public static double JumpAndGlide(this double number, double amount, double limit) { return 2 - (number / limit + (limit - number).Intensify(amount, limit)) * 2; }
        public static double FallAndClimb(this double number, double amount) { return number + (1 - number).Intensify(amount); }
        public static double FallAndClimb(this double number, double amount, double limit) { return number / limit + (limit - number).Intensify(amount, limit); }

        /// <summary>
        /// Copies the double's raw 8 bytes in platform byte order to bytes at i and advances i by
        /// 8, so consecutive writes pack end to end.
        /// </summary>
        public static void Write(this double thisValue, byte[] bytes, ref int i) { Buffer.BlockCopy(new[] { thisValue }, 0, bytes, i, 8); i += 8; }
        public static void Write(this double thisValue, byte[] bytes) { Buffer.BlockCopy(new[] { thisValue }, 0, bytes, 0, 8); }
    }
}
