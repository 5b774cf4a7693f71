/*
 * Extension methods on StringBuilder that append several pieces in one chained call, and that
 * format integers through lookup caches and a character buffer held in XInt. AppendIntFast picks a
 * cached string for small values or for small multiples of 10 and 100. Otherwise it lets
 * XInt.ToStringLoopUnrolled fill XInt._cString and copies a slice of that buffer. AppendLongFast
 * narrows to AppendIntFast when the value fits an int. The remaining overloads append their
 * arguments left to right, calling ToString on generic ones, and return the same builder so calls
 * can be chained.
 */
using System.Text;

namespace DravaRix
{
   public static class XStringBuilder
	{
		/// <summary>
		/// Very fast version of System.Text.StringBuilder.Append(int).
		/// Doesn't generate any garbage.
		/// </summary>
		public static StringBuilder AppendIntFast(this StringBuilder builder, int value)
		{
			// Values from -255 to 255 come straight from the two XInt caches, indexed by the
			// magnitude, so no digits are produced here.
			if (value <= 255)
			{
				// Zero is included in this branch and uses the first entry of the positive cache.
				if (value >= 0)
					return builder.Append(XInt._cache255[value]);

				// A negative value that reaches this point lies in -255..-1, so -value is an index
				// from 1 to 255 into the minus cache; -256 and below fall through.
				if (value >= -255)
					return builder.Append(XInt._cacheMinus255[-value]);
			}

			// value * 6554 >> 16 approximates value / 10, since 6554/65536 is just above 0.1, and
			// multiplying back by 10 confirms an exact multiple. For example, 2550 gives 255, and
			// 255*10 matches, so index 255 is used. 25 gives 2, but 20 does not match, so the next
			// check runs. For 0..2550 the index stays within 0..255.
			if (value <= 2550 && (value * 6554 >> 16) * 10 == value)
				return builder.Append(XInt._cache2550[value * 6554 >> 16]);

			// The same test with 656/65536, just above 0.01, finds multiples of 100 up to 25500.
			// For example, 300*656 >> 16 is 3, and 3*100 equals 300, so cache index 3 is used;
			// 25500 maps to 255.
			if (value <= 25500 && (value * 656 >> 16) * 100 == value)
				return builder.Append(XInt._cache25500[value * 656 >> 16]);

			// int.MinValue gets a literal string because its negation has no int value.
			if (value == int.MinValue)
				return builder.Append("-2147483648");

			// The return value of ToStringLoopUnrolled is the index where the text starts inside
			// XInt._cString; value is reused to hold that index.
			value = XInt.ToStringLoopUnrolled(value);
			// The slice copied runs from the start index up to index 11, which is the length of
			// "-2147483648", so 11 - start characters are appended.
			return builder.Append(XInt._cString, value, 11 - value);
		}

		/// <summary>
		/// Very fast version of System.Text.StringBuilder.Append(long) that doesn't generate any garbage.
		/// For unlimited range use System.Text.StringBuilder.Append(long) instead.
		/// </summary>
		public static StringBuilder AppendLongFast(this StringBuilder builder, long value)
		{
			// Values outside the int range go to the standard Append(long); only values inside it
			// reach the cached path.
			if (value > int.MaxValue || value < int.MinValue)
				return builder.Append(value);

			// The cast cannot truncate, because the range was checked just above.
			return AppendIntFast(builder, (int)value);
		}

		/// <summary>
		/// These char and string overloads append the prefix, then the string, then the postfix, in
		/// argument order; a null string adds nothing, as with StringBuilder.Append(string).
		/// </summary>
		public static StringBuilder Append(this StringBuilder builder, char prefix, string input)
		{
			return builder
				.Append(prefix)
				.Append(input);
		}

		public static StringBuilder Append(this StringBuilder builder, string input, char postfix)
		{
			return builder
				.Append(input)
				.Append(postfix);
		}

		public static StringBuilder Append(this StringBuilder builder, char prefix, string input, char postfix)
		{
			return builder
				.Append(prefix)
				.Append(input)
				.Append(postfix);
		}

		/// <summary>
		/// Only the string is followed by the line terminator, so the prefix stays on the same
		/// line.
		/// </summary>
		public static StringBuilder AppendLine(this StringBuilder builder, char prefix, string input)
		{
			return builder
				.Append(prefix)
				.AppendLine(input);
		}

		/// <summary>
		/// The postfix is written before the terminator, so it ends the current line rather than
		/// starting the next one.
		/// </summary>
		public static StringBuilder AppendLine(this StringBuilder builder, string input, char postfix)
		{
			return builder
				.Append(input)
				.Append(postfix)
				.AppendLine();
		}

		public static StringBuilder AppendLine(this StringBuilder builder, char prefix, string input, char postfix)
		{
			return builder
				.Append(prefix)
				.Append(input)
				.Append(postfix)
				.AppendLine();
		}

		/// <summary>
		/// Generic arguments become text through ToString, so a null reference-type argument throws
		/// NullReferenceException. The string parameters differ: a null string simply appends
		/// nothing.
		/// </summary>
		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, T input)
		{
			return builder.Append(input.ToString());
		}

		/// <summary>
		/// Each AppendGeneric overload appends its arguments strictly left to right; the overloads
		/// differ only in which positions take a generic value and which take a string.
		/// </summary>
		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, string input1, T input2)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString());
		}

		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, T input1, string input2)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2);
		}

		public static StringBuilder AppendGeneric<T1, T2>(this StringBuilder builder, T1 input1, T2 input2, string input3)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2.ToString())
				.Append(input3);
		}

		public static StringBuilder AppendGeneric<T1, T2>(this StringBuilder builder, T1 input1, string input2, T2 input3)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2)
				.Append(input3.ToString());
		}

		public static StringBuilder AppendGeneric<T1, T2>(this StringBuilder builder, string input1, T1 input2, T2 input3)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString())
				.Append(input3.ToString());
		}

		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, string input1, string input2, T input3)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.Append(input3.ToString());
		}

		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, string input1, T input2, string input3)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString())
				.Append(input3);
		}

		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, T input1, string input2, string input3)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2)
				.Append(input3);
		}

		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, T input1, string input2, string input3, string input4)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2)
				.Append(input3)
				.Append(input4);
		}

		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, string input1, T input2, string input3, string input4)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString())
				.Append(input3)
				.Append(input4);
		}

		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, string input1, string input2, T input3, string input4)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.Append(input3.ToString())
				.Append(input4);
		}

		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, string input1, string input2, string input3, T input4)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.Append(input3)
				.Append(input4.ToString());
		}

		public static StringBuilder AppendGeneric<T1, T2>(this StringBuilder builder, T1 input1, T2 input2, string input3, string input4)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2.ToString())
				.Append(input3)
				.Append(input4);
		}

		public static StringBuilder AppendGeneric<T1, T2>(this StringBuilder builder, T1 input1, string input2, T2 input3, string input4)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2)
				.Append(input3.ToString())
				.Append(input4);
		}

		public static StringBuilder AppendGeneric<T1, T2>(this StringBuilder builder, T1 input1, string input2, string input3, T2 input4)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2)
				.Append(input3)
				.Append(input4.ToString());
		}

		public static StringBuilder AppendGeneric<T1, T2>(this StringBuilder builder, string input1, T1 input2, T2 input3, string input4)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString())
				.Append(input3.ToString())
				.Append(input4);
		}

		public static StringBuilder AppendGeneric<T1, T2>(this StringBuilder builder, string input1, T1 input2, string input3, T2 input4)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString())
				.Append(input3)
				.Append(input4.ToString());
		}

		public static StringBuilder AppendGeneric<T1, T2>(this StringBuilder builder, string input1, string input2, T1 input3, T2 input4)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.Append(input3.ToString())
				.Append(input4.ToString());
		}

		/// <summary>
		/// The AppendLineGeneric overloads mirror AppendGeneric but pass their last argument to
		/// AppendLine, so exactly one terminator follows the whole sequence.
		/// </summary>
		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, T input)
		{
			return builder.AppendLine(input.ToString());
		}

		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, string input1, T input2)
		{
			return builder
				.Append(input1)
				.AppendLine(input2.ToString());
		}

		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, T input1, string input2)
		{
			return builder
				.Append(input1.ToString())
				.AppendLine(input2);
		}

		public static StringBuilder AppendLineGeneric<T1, T2>(this StringBuilder builder, T1 input1, T2 input2, string input3)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2.ToString())
				.AppendLine(input3);
		}

		public static StringBuilder AppendLineGeneric<T1, T2>(this StringBuilder builder, T1 input1, string input2, T2 input3)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2)
				.AppendLine(input3.ToString());
		}

		public static StringBuilder AppendLineGeneric<T1, T2>(this StringBuilder builder, string input1, T1 input2, T2 input3)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString())
				.AppendLine(input3.ToString());
		}

		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, string input1, string input2, T input3)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.AppendLine(input3.ToString());
		}

		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, string input1, T input2, string input3)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString())
				.AppendLine(input3);
		}

		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, T input1, string input2, string input3)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2)
				.AppendLine(input3);
		}

		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, T input1, string input2, string input3, string input4)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2)
				.Append(input3)
				.AppendLine(input4);
		}

		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, string input1, T input2, string input3, string input4)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString())
				.Append(input3)
				.AppendLine(input4);
		}

		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, string input1, string input2, T input3, string input4)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.Append(input3.ToString())
				.AppendLine(input4);
		}

		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, string input1, string input2, string input3, T input4)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.Append(input3)
				.AppendLine(input4.ToString());
		}

		public static StringBuilder AppendLineGeneric<T1, T2>(this StringBuilder builder, T1 input1, T2 input2, string input3, string input4)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2.ToString())
				.Append(input3)
				.AppendLine(input4);
		}

		public static StringBuilder AppendLineGeneric<T1, T2>(this StringBuilder builder, T1 input1, string input2, T2 input3, string input4)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2)
				.Append(input3.ToString())
				.AppendLine(input4);
		}

		public static StringBuilder AppendLineGeneric<T1, T2>(this StringBuilder builder, T1 input1, string input2, string input3, T2 input4)
		{
			return builder
				.Append(input1.ToString())
				.Append(input2)
				.Append(input3)
				.AppendLine(input4.ToString());
		}

		public static StringBuilder AppendLineGeneric<T1, T2>(this StringBuilder builder, string input1, T1 input2, T2 input3, string input4)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString())
				.Append(input3.ToString())
				.AppendLine(input4);
		}

		public static StringBuilder AppendLineGeneric<T1, T2>(this StringBuilder builder, string input1, T1 input2, string input3, T2 input4)
		{
			return builder
				.Append(input1)
				.Append(input2.ToString())
				.Append(input3)
				.AppendLine(input4.ToString());
		}

		public static StringBuilder AppendLineGeneric<T1, T2>(this StringBuilder builder, string input1, string input2, T1 input3, T2 input4)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.Append(input3.ToString())
				.AppendLine(input4.ToString());
		}

		/// <summary>
		/// The plain string overloads for two to four pieces chain Append calls in argument order
		/// and return the builder.
		/// </summary>
		public static StringBuilder Append(this StringBuilder builder, string input1, string input2)
		{
			return builder
				.Append(input1)
				.Append(input2);
		}

		public static StringBuilder Append(this StringBuilder builder, string input1, string input2, string input3)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.Append(input3);
		}

		public static StringBuilder Append(this StringBuilder builder, string input1, string input2, string input3, string input4)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.Append(input3)
				.Append(input4);
		}

		/// <summary>
		/// Five fixed strings come first and any further ones arrive in rest; with no extra
		/// arguments, rest is an empty array and the loop does nothing.
		/// </summary>
		public static StringBuilder Append(this StringBuilder builder, string input1, string input2, string input3, string input4, string input5, params string[] rest)
		{
			builder
				.Append(input1)
				.Append(input2)
				.Append(input3)
				.Append(input4)
				.Append(input5);

			// Indexing by position keeps the order the caller gave.
			for (int i = 0; i < rest.Length; i++)
			{
				builder.Append(rest[i]);
			}

			return builder;
		}

		public static StringBuilder AppendLine(this StringBuilder builder, string input1, string input2)
		{
			return builder
				.Append(input1)
				.AppendLine(input2);
		}

		public static StringBuilder AppendLine(this StringBuilder builder, string input1, string input2, string input3)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.AppendLine(input3);
		}

		public static StringBuilder AppendLine(this StringBuilder builder, string input1, string input2, string input3, string input4)
		{
			return builder
				.Append(input1)
				.Append(input2)
				.Append(input3)
				.AppendLine(input4);
		}

		public static StringBuilder AppendLine(this StringBuilder builder, string input1, string input2, string input3, string input4, string input5, params string[] rest)
		{
			builder
				.Append(input1)
				.Append(input2)
				.Append(input3)
				.Append(input4)
				.Append(input5);

			for (int i = 0; i < rest.Length; i++)
			{
				builder.Append(rest[i]);
			}

			// The terminator is added once, after the last piece from rest.
			return builder.AppendLine();
		}

		/// <summary>
		/// Exactly one of the two delegates runs, and it receives the same builder, so each branch
		/// appends directly to it; calling a null delegate for the chosen branch throws.
		/// </summary>
		public static StringBuilder AppendIfElse(this StringBuilder builder, bool condition, System.Action<StringBuilder> ifTrue, System.Action<StringBuilder> ifFalse)
		{
			if (condition)
				ifTrue(builder);
			else
				ifFalse(builder);

			// Returning the builder lets the conditional sit in the middle of a call chain.
			return builder;
		}
	}
}
