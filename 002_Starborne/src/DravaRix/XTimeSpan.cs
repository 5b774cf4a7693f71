/*
 * Rounds a TimeSpan to whole milliseconds, seconds, minutes, hours or days through XDouble, and
 * formats spans as short text. Rounding converts the span to a total in the chosen unit, rounds
 * that double and builds a new TimeSpan from it; the formatters read total and component
 * properties directly.
 */
using System;
using System.Text;

namespace DravaRix
{
   public static class XTimeSpan
	{
		/// <summary>
		/// Rounding works on the Total value, so larger units are kept: 1 minute 30.4 seconds is
		/// 90.4 total seconds before rounding to seconds.
		/// </summary>
		public static TimeSpan RoundToMilliseconds(this TimeSpan span) { return TimeSpan.FromMilliseconds(XDouble.Round(span.TotalMilliseconds)); }
		public static TimeSpan CeilToMilliseconds(this TimeSpan span) { return TimeSpan.FromMilliseconds(XDouble.Ceil(span.TotalMilliseconds)); }
		public static TimeSpan FloorToMilliseconds(this TimeSpan span) { return TimeSpan.FromMilliseconds(XDouble.Floor(span.TotalMilliseconds)); }

		public static TimeSpan RoundToSeconds(this TimeSpan span) { return TimeSpan.FromSeconds(XDouble.Round(span.TotalSeconds)); }
		public static TimeSpan CeilToSeconds(this TimeSpan span) { return TimeSpan.FromSeconds(XDouble.Ceil(span.TotalSeconds)); }
		public static TimeSpan FloorToSeconds(this TimeSpan span) { return TimeSpan.FromSeconds(XDouble.Floor(span.TotalSeconds)); }

		public static TimeSpan RoundToMinutes(this TimeSpan span) { return TimeSpan.FromMinutes(XDouble.Round(span.TotalMinutes)); }
		public static TimeSpan CeilToMinutes(this TimeSpan span) { return TimeSpan.FromMinutes(XDouble.Ceil(span.TotalMinutes)); }
		public static TimeSpan FloorToMinutes(this TimeSpan span) { return TimeSpan.FromMinutes(XDouble.Floor(span.TotalMinutes)); }

		public static TimeSpan RoundToHours(this TimeSpan span) { return TimeSpan.FromHours(XDouble.Round(span.TotalHours)); }
		public static TimeSpan CeilToHours(this TimeSpan span) { return TimeSpan.FromHours(XDouble.Ceil(span.TotalHours)); }
		public static TimeSpan FloorToHours(this TimeSpan span) { return TimeSpan.FromHours(XDouble.Floor(span.TotalHours)); }

		public static TimeSpan RoundToDays(this TimeSpan span) { return TimeSpan.FromDays(XDouble.Round(span.TotalDays)); }
		public static TimeSpan CeilToDays(this TimeSpan span) { return TimeSpan.FromDays(XDouble.Ceil(span.TotalDays)); }
		public static TimeSpan FloorToDays(this TimeSpan span) { return TimeSpan.FromDays(XDouble.Floor(span.TotalDays)); }

		/// <summary>
		/// Shows the biggest unit only. Example: 5d 
		/// </summary>
		public static string ToSimpleString(this TimeSpan span)
		{
			var builder = "";
			// Each branch reports only the largest unit and rounds up. Exactly 24 hours fails
			// TotalDays > 1 and prints 24h, while 25 hours gives ceil(25/24) = 2d. Likewise,
			// exactly one hour prints 60m, and 90 seconds gives ceil(1.5) = 2m.
			if (span.TotalDays > 1)
				builder = Math.Ceiling(span.TotalHours / 24) + "d";
			else if (span.TotalHours > 1)
				builder = Math.Ceiling(span.TotalMinutes / 60) + "h";
			else if (span.TotalMinutes >= 1)
				builder = Math.Ceiling(span.TotalSeconds / 60) + "m";
			else if (span.TotalSeconds > 0)
				builder = span.Seconds + "s";

			return builder;
		}

		public static string ToHoursAndMinutesString(this TimeSpan span)
		{
			var builder = new StringBuilder();
			// Hours come from TotalHours, so whole days are folded in: 26.5 hours gives "26 hours
			// and 30 minutes". The singular is used only when the count is exactly 1.
			if (span.TotalHours >= 1)
			{
				var hours = Math.Floor(span.TotalHours);
				builder.Append(hours + (hours > 1 ? " hours" : " hour") + " and ");
			}

			// For a positive span Minutes is the 0..59 component and is always written, so an
			// exact hour ends in "0 minute"; seconds are dropped.
			var minutes = span.Minutes;
			builder.Append(minutes + (minutes > 1 ? " minutes" : " minute"));

			return builder.ToString();
		}

		public static string ToStringAsTime(this TimeSpan span)
		{
			// Days are folded into the hour field, and each field is padded to at least two
			// digits, so 1 day 2 h 3 min 4 s gives 26:03:04.
			return string.Format("{0:00}:{1:00}:{2:00}", (int)Math.Floor(span.TotalHours), span.Minutes, span.Seconds);
		}
	}
}
