/*
 * Stores a point or span of game time as one signed 32-bit count of ticks, eight per second, and
 * derives everything else from it. From that count it builds one-based month and day fields of a
 * calendar with 30-day months, zero-based hour to second fields, whole-value totals in each unit,
 * and DateTime/TimeSpan conversions at 1,250,000 DateTime ticks per tick. Arithmetic, comparison
 * and equality operators act on the tick count alone. ToBytes and FromBytes turn it into four
 * big-endian bytes and back. The type is marked obsolete with the error flag set, so any reference
 * to it elsewhere fails to compile.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using DravaRix;

namespace Prosper
{
	/// <summary>
	/// Represents a specific point in time. Can easily be serialized and deserialized to a byte array (which is how it is
	/// serialized across the network).
	///
	/// The epoch for GameTime is when the game itself is born. A GameTime can't be negative (except for the value -1, which represents
	/// uninitialized).
	/// </summary>
	[Serializable]
	[BsonSerializer(typeof(GameTimeSerializer))]
    [Obsolete("Do not use", true)]
	public struct GameTime : IComparable<GameTime>, IEquatable<GameTime>, IComparable, IByteWriter
	{
		/// <summary>
		/// The only state: every property, operator and string form reads or rewrites this value,
		/// and a default GameTime holds 0 ticks.
		/// </summary>
		public int Ticks;

		/// <summary>
		/// Hands the tick count to XInt.Write, passing i by reference so the writer can move it
		/// past the bytes it writes.
		/// </summary>
		public void Write(byte[] bytes, ref int i)
		{
			XInt.Write(Ticks, bytes, ref i);
		}

		/// <summary>Number of bytes this GameTime occupies when serialized to a byte array. Used when deserializing from a byte array.</summary>
		public int ByteCount { get { return 4; } }

		/// <summary>Returns the amount of bits each second consumes. This means the amount of printable characters in a string representing one second.</summary>
		public const int BITS_PER_SECOND = 3;   // 3=eight, 4=sixteen, 5 = 32, 6=64

		/// <summary>Number of ticks per second.</summary>
		public const int TICKS_PER_SECOND = 1 << BITS_PER_SECOND;   	// 8

		public const int TICKS_PER_MINUTE = 60*TICKS_PER_SECOND;   // 480
		public const int TICKS_PER_HOUR   = 60*TICKS_PER_MINUTE;   // 28800
		public const int TICKS_PER_DAY	  = 24*TICKS_PER_HOUR;		// 691200
		public const int TICKS_PER_MONTH  = 30*TICKS_PER_DAY;		// 20736000
		/// <summary>
		/// Months are fixed at 30 days. TICKS_PER_GAME, six months, is far below int.MaxValue
		/// (about 2.147 billion), so Ticks can span roughly 17 such periods.
		/// </summary>
		public const int TICKS_PER_GAME   = 6*TICKS_PER_MONTH;		// 124416000

		/// <summary>
		/// 1000 ms hold 8 ticks, so one millisecond is 0.008 ticks. These float reciprocals are
		/// rounded values and feed the float properties and From* overloads.
		/// </summary>
		public const float TICKS_PER_MILLISECOND     = (float)TICKS_PER_SECOND / 1000;
		public const float SECONDS_PER_TICK			= 1.0f / TICKS_PER_SECOND;
		public const float MINUTES_PER_TICK			= 1.0f / TICKS_PER_MINUTE;
		public const float HOURS_PER_TICK			= 1.0f / TICKS_PER_HOUR;
		public const float DAYS_PER_TICK			= 1.0f / TICKS_PER_DAY;
		public const float MONTHS_PER_TICK			= 1.0f / TICKS_PER_MONTH;

		/// <summary>
		/// 1000 / 8 is exactly 125, so the int copy below loses nothing at the current
		/// BITS_PER_SECOND; a value like 62.5 would truncate to 62.
		/// </summary>
		public const float MILLISECONDS_PER_TICK_FLOAT	= 1000.0f / TICKS_PER_SECOND;
		public const int MILLISECONDS_PER_TICK			= (int)MILLISECONDS_PER_TICK_FLOAT;

		/// <summary>
		/// TimeSpan.TicksPerMillisecond is 10,000, so one game tick equals 10,000 × 125 = 1,250,000
		/// DateTime ticks.
		/// </summary>
		public const int	DATETIME_TICKS_PER_GAMETIME_TICKS	= (int)(TimeSpan.TicksPerMillisecond * MILLISECONDS_PER_TICK);
		/// <summary>
		/// Inverse factor held as float: 0.008 / 10,000 = 8e-7 game ticks per DateTime tick.
		/// </summary>
		public const float	GAMETIME_TICKS_PER_DATETIME_TICKS	= (float)TICKS_PER_MILLISECOND / TimeSpan.TicksPerMillisecond;

		/// <summary>
		/// Process-wide mutable static with no locking; it holds 0 ticks until some caller assigns
		/// it.
		/// </summary>
		public static GameTime Now { get; set; }

		public int Month
		{
			// One-based: 25,000,000 ticks gives 1 + 25,000,000 / 20,736,000 = 2.
			get { return 1 + Ticks / TICKS_PER_MONTH; }
			// Keeps the remainder within the month and replaces only the month part, so setting 1
			// on 25,000,000 ticks leaves 4,264,000.
			set { Ticks = Ticks % TICKS_PER_MONTH + (value - 1) * TICKS_PER_MONTH; }
		}

		public int Day
		{
			// One-based day within the month: 4,264,000 ticks is 6 whole days, so Day is 7.
			get { return 1 + (Ticks % TICKS_PER_MONTH) / TICKS_PER_DAY; }
			// Rebuilds the value from the whole-month part, the remainder within the day and the
			// new zero-based day offset, so the month and the time of day survive.
			set { Ticks = TICKS_PER_MONTH * (Ticks / TICKS_PER_MONTH) + Ticks % TICKS_PER_DAY + (value - 1) * TICKS_PER_DAY; }
		}

		public int Hour
		{
			// Zero-based, 0 to 23, unlike Month and Day.
			get { return (Ticks % TICKS_PER_DAY) / TICKS_PER_HOUR; }
			// Same splice as Day: keeps whole days and the remainder within the hour, then adds
			// value hours, so 25 spills into the next day.
			set { Ticks = TICKS_PER_DAY * (Ticks / TICKS_PER_DAY) + Ticks % TICKS_PER_HOUR + value * TICKS_PER_HOUR; }
		}

		public int Minute
		{
			get { return (Ticks % TICKS_PER_HOUR) / TICKS_PER_MINUTE; }
			set { Ticks = TICKS_PER_HOUR * (Ticks / TICKS_PER_HOUR) + Ticks % TICKS_PER_MINUTE + value * TICKS_PER_MINUTE; }
		}

		public int Second
		{
			get { return (Ticks % TICKS_PER_MINUTE) / TICKS_PER_SECOND; }
			// Uses the mask in place of % TICKS_PER_SECOND to keep the sub-second ticks. The two
			// agree for non-negative Ticks because TICKS_PER_SECOND is a power of two.
			set { Ticks = TICKS_PER_MINUTE * (Ticks / TICKS_PER_MINUTE) + (Ticks & FRACTION_PART_MASK) + value * TICKS_PER_SECOND; }
		}

		public int MilliSecond
		{
			// Three fractional ticks read as 3 × 125 = 375 ms, so only multiples of 125 come back.
			get { return (Ticks & FRACTION_PART_MASK) * MILLISECONDS_PER_TICK; }
			// Integer division drops partial ticks: 400 ms stores 3 ticks, which reads back as
			// 375.
			set { Ticks = (Ticks & INTEGRAL_PART_MASK) + value / MILLISECONDS_PER_TICK; }
		}

		/// <summary>
		/// Sub-second ticks, 0 to 7. The setter adds value after clearing them, so a value of 8 or
		/// more carries into the seconds.
		/// </summary>
		public int FractionInTicks
		{
			get { return (Ticks & FRACTION_PART_MASK);}
			set { Ticks = (Ticks & INTEGRAL_PART_MASK) + value; }
		}

		/// <summary>
		/// These float totals express the whole value in one unit rather than a single field. Their
		/// setters truncate toward zero when casting back to ticks.
		/// </summary>
		public float Months
		{
			get { return Ticks * MONTHS_PER_TICK; }
			set { Ticks = (int)(value * TICKS_PER_MONTH); }
		}

		public float Days
		{
			get { return Ticks * DAYS_PER_TICK; }
			set { Ticks = (int)(value * TICKS_PER_DAY); }
		}

		public float Hours
		{
			get { return Ticks * HOURS_PER_TICK; }
			set { Ticks = (int)(value * TICKS_PER_HOUR); }
		}

		public float Minutes
		{
			get { return Ticks * MINUTES_PER_TICK; }
			set { Ticks = (int)(value * TICKS_PER_MINUTE); }
		}

		public float Seconds
		{
			get { return Ticks * SECONDS_PER_TICK; }
			set { Ticks = (int)(value * TICKS_PER_SECOND); }
		}

		public float MilliSeconds
		{
			get { return Ticks * MILLISECONDS_PER_TICK_FLOAT; }
			set { Ticks = (int)(value * TICKS_PER_MILLISECOND); }
		}

		/// <summary>
		/// Shifting by BITS_PER_SECOND divides by 8. Arithmetic shift rounds negatives toward minus
		/// infinity, so -1 tick gives -1.
		/// </summary>
		public int SecondsFloored
		{
			get { return Ticks >> BITS_PER_SECOND; }
			// All three whole-second setters store value the same way and clear any sub-second
			// ticks.
			set { Ticks = value << BITS_PER_SECOND; }
		}

		public int SecondsCeiled
		{
			// Adding 7 first rounds up: 13 ticks gives (13 + 7) >> 3 = 2, while 16 ticks stays 2.
			get { return (Ticks + (TICKS_PER_SECOND-1)) >> BITS_PER_SECOND; }
			set { Ticks = value << BITS_PER_SECOND; }
		}

		public int SecondsRounded
		{
			// Adding half a second rounds half up: 11 ticks gives 15 >> 3 = 1, and 12 ticks gives
			// 2.
			get { return (Ticks + (TICKS_PER_SECOND>>1)) >> BITS_PER_SECOND; }
			set { Ticks = value << BITS_PER_SECOND; }
		}

	    /// <summary>
	    /// The float factories truncate toward zero when casting, so anything under a whole tick is
	    /// lost.
	    /// </summary>
	    public static GameTime FromMilliseconds(float milliseconds)
	    {
	        return new GameTime((int) (milliseconds * TICKS_PER_MILLISECOND));
	    }

        public static GameTime FromMilliseconds(int milliseconds)
	    {
	        // This int overload still multiplies by the float 0.008, so 100 ms gives 0.8, which
	        // truncates to 0 ticks, while 1000 ms gives 8.
	        return new GameTime((int) (milliseconds * TICKS_PER_MILLISECOND));
	    }

		public static GameTime FromSeconds(float seconds)
	    {
	        return new GameTime((int) (seconds * TICKS_PER_SECOND));
	    }

        public static GameTime FromSeconds(int seconds)
	    {
	        return new GameTime(seconds * TICKS_PER_SECOND);
	    }

		public static GameTime FromMinutes(float minutes)
		{
			return new GameTime((int) (minutes * TICKS_PER_MINUTE));
		}

        public static GameTime FromMinutes(int minutes)
        {
            return new GameTime(minutes * TICKS_PER_MINUTE);
        }

		public static GameTime FromHours(float hours)
		{
			return new GameTime((int) (hours * TICKS_PER_HOUR));
		}

		public static GameTime FromHours(int hours)
		{
			return new GameTime(hours * TICKS_PER_HOUR);
		}

		public static GameTime FromDays(float days)
		{
			return new GameTime((int) (days * TICKS_PER_DAY));
		}

		public static GameTime FromDays(int days)
		{
			return new GameTime(days * TICKS_PER_DAY);
		}

		public static GameTime FromMonths(float months)
		{
			return new GameTime((int) (months * TICKS_PER_MONTH));
		}

		public static GameTime FromMonths(int months)
		{
			return new GameTime(months * TICKS_PER_MONTH);
		}

		/// <summary>
		/// Deserializes a GameTime from a byte array.
		/// </summary>
		/// <param name="bytes">Byte array to deserialize from.</param>
		/// <param name="i">Index to begin deserializing from. Is incremented by ByteCount after deserialization.</param>
		public GameTime(byte[] bytes, ref int i): this(XByteArray.ReadInt(bytes, ref i))
		{
		}

		/// <summary>
		/// Instantiates a GameTime from the specified number of seconds, where the seconds fraction is given in ticks as an integer.
		/// </summary>
		/// <param name="ticks">Number of ticks. Ticks in Prosper are defined in the constant TICKS_PER_SECOND, and are the 1/TICKS_PER_SECOND fraction of a second.</param>
		public GameTime(int ticks)
		{
			Ticks = ticks;
		}


		/// <summary>
		/// Here month and day are zero-based offsets multiplied directly, unlike the one-based
		/// Month and Day properties and Extract, so (0, 0, 0, 0, 0) is tick 0.
		/// </summary>
		public GameTime(int month, int day, int hour, int minute, int second)
		{
			Ticks = month*TICKS_PER_MONTH + day*TICKS_PER_DAY + hour*TICKS_PER_HOUR + minute*TICKS_PER_MINUTE + second*TICKS_PER_SECOND;
		}

		/// <summary>
		/// The fraction is scaled by 8 and truncated, so 0.3 adds 2 ticks.
		/// </summary>
		public GameTime(int month, int day, int hour, int minute, int second, float fractionOfASecond)
		{
            Ticks = month * TICKS_PER_MONTH + day * TICKS_PER_DAY + hour * TICKS_PER_HOUR + minute * TICKS_PER_MINUTE + second * TICKS_PER_SECOND + (int)(fractionOfASecond * TICKS_PER_SECOND);
		}

		/// <summary>
		/// tick is added without a range check, so 8 or more carries into the next second.
		/// </summary>
		public GameTime(int month, int day, int hour, int minute, int second, int tick)
		{
			Ticks = month * TICKS_PER_MONTH + day * TICKS_PER_DAY + hour * TICKS_PER_HOUR + minute * TICKS_PER_MINUTE + second * TICKS_PER_SECOND + tick;
		}

		/// <summary>
		/// Matches Equals and the == operator, which also compare only Ticks.
		/// </summary>
		public override int GetHashCode()
		{
			return Ticks;
		}

		public string ToStringSharp()
		{
			bool firstPartDone = false;
			string s = "";

			int t = Ticks;
			// Works on the magnitude and prefixes a minus sign.
			if (t < 0)
			{
				t = -t;
				s = "-";
			}

			// Anything under one second, a lone fraction included, reads as zero seconds.
			if (t < TICKS_PER_SECOND)
			{
				return s + "0 seconds";
			}

			// Returns true once output is complete: after the second unit it appends, or at the
			// first zero unit after the first part. For 1 day, 3 hours and 5 minutes, month is
			// skipped, day writes "1 day", and hour writes " and 3 hours" and stops, dropping the
			// minutes. With 0 hours it stops at "1 day".
			Func<int, string, bool> a = (unit, name) =>
			{
				if (t >= unit)
				{
					if (firstPartDone)
					{
						s += " and ";
					}

					int n = t / unit;
					s += n + " " + name;
					// Adds the plural suffix for every count except exactly one.
					if (n != 1)
					{
						s += 's';
					}

					// Removes the counted units so the next smaller unit sees only the remainder.
					t -= n * unit;

					if (firstPartDone)
					{
						return true;
					}

					firstPartDone = true;
				}
				else if (firstPartDone)
				{
					return true;
				}

				return false;
			};

			if (a(TICKS_PER_MONTH, "month")) return s;
			if (a(TICKS_PER_DAY, "day")) return s;
			if (a(TICKS_PER_HOUR, "hour")) return s;
			if (a(TICKS_PER_MINUTE, "minute")) return s;
			// Seconds is the last unit, so its return value is not needed.
			a(TICKS_PER_SECOND, "second");

			return s;
		}

		/// <summary>
		/// Follows the same two-unit rule as ToStringSharp but is hyphenated and never pluralised.
		/// For example, 2 hours and 30 minutes gives "2-hour-and-30-minute".
		/// </summary>
		public string ToCompoundModifierString()
		{
			bool firstPartDone = false;
			string s = "";

			int t = Ticks;
			if (t < 0)
			{
				t = -t;
				s = "minus-";
			}

			if (t < TICKS_PER_SECOND)
			{
				return s + "0-second";
			}

			Func<int, string, bool> a = (unit, name) =>
			{
				if (t >= unit)
				{
					if (firstPartDone)
					{
						s += "-and-";
					}

					int n = t / unit;
					s += n + "-" + name;
					t -= n * unit;

					if (firstPartDone)
						return true;

					firstPartDone = true;
				}
				else if (firstPartDone)
				{
					return true;
				}

				return false;
			};

			if (a(TICKS_PER_MONTH, "month")) return s;
			if (a(TICKS_PER_DAY, "day")) return s;
			if (a(TICKS_PER_HOUR, "hour")) return s;
			if (a(TICKS_PER_MINUTE, "minute")) return s;
			a(TICKS_PER_SECOND, "second");

			return s;
		}

		/// <summary>
		/// Log10(8) truncates to 0, so the pad yields "0" and the fraction prints as one digit,
		/// enough for 0 to 7. The width grows with the digit count of TICKS_PER_SECOND. Ticks 0
		/// prints "1/01/00:00:00:0".
		/// </summary>
		private static readonly string FORMAT = "{0}{1}/{2:00}/{3:00}:{4:00}:{5:00}:{6:" + "0".PadLeft((int)Math.Log10(TICKS_PER_SECOND) + 1, '0') + "}";
		/// <summary>
		/// Prints the total day count right-aligned in three columns, then hours, minutes, seconds
		/// and fraction, with no month field.
		/// </summary>
		private static readonly string COMPACT_FORMAT = "{0}{1,3:0}/{2:00}:{3:00}:{4:00}:{5:" + "0".PadLeft((int)Math.Log10(TICKS_PER_SECOND) + 1, '0') + "}";
		private static readonly string TIME_SPAN_FORMAT = "{0}:{1:00}:{2:00}";
		
		/// <summary>
		/// Hours are not capped at 24, and the sign and fraction are dropped, so 1 day, 2 minutes
		/// and 3 seconds gives "24:02:03".
		/// </summary>
		public string ToStringAsTimeSpan()
		{
			int t = Ticks;

			if (t < 0)
				t = -t;

			int hours = t / TICKS_PER_HOUR;
			t -= hours * TICKS_PER_HOUR;
			int minutes = t / TICKS_PER_MINUTE;
			t -= minutes * TICKS_PER_MINUTE;
			int seconds = t / TICKS_PER_SECOND;

			return string.Format(TIME_SPAN_FORMAT, hours, minutes, seconds);
		}

		public override string ToString()
		{
			int t = Ticks;
			string neg = "";

			if (t < 0)
			{
				t = -t;
				neg = "-";
			}

			// Peels off units from largest to smallest, each step leaving the remainder in t.
			int months = t / TICKS_PER_MONTH;
			t -= months * TICKS_PER_MONTH;
			int days = t / TICKS_PER_DAY;
			t -= days * TICKS_PER_DAY;
			int hours = t / TICKS_PER_HOUR;
			t -= hours * TICKS_PER_HOUR;
			int minutes = t / TICKS_PER_MINUTE;
			t -= minutes * TICKS_PER_MINUTE;
			int seconds = t / TICKS_PER_SECOND;
			int fraction = t & FRACTION_PART_MASK;
			// Month and day are shown one-based.
			return string.Format(FORMAT, neg, months + 1, days + 1, hours, minutes, seconds, fraction);
		}

		public string ToCompactString()
		{
			int t = Ticks;
			string neg = "";

			if (t < 0)
			{
				t = -t;
				neg = "-";
			}

			int months = t / TICKS_PER_MONTH;
			t -= months * TICKS_PER_MONTH;
			int days = t / TICKS_PER_DAY;
			t -= days * TICKS_PER_DAY;
			int hours = t / TICKS_PER_HOUR;
			t -= hours * TICKS_PER_HOUR;
			int minutes = t / TICKS_PER_MINUTE;
			t -= minutes * TICKS_PER_MINUTE;
			int seconds = t / TICKS_PER_SECOND;
			int fraction = t & FRACTION_PART_MASK;
			// The day column is (int)Days + 1, a total of whole days from the float Days property
			// rather than the remainder within the month. For example, 40 days and 2 hours gives "
			// 41/02:00:00:0".
			return string.Format(COMPACT_FORMAT, neg, (int)Days + 1, hours, minutes, seconds, fraction);
		}

		/// <summary>
		/// Splits Ticks the same way as ToString but without taking the magnitude. It returns month
		/// and day one-based and hour through tick zero-based.
		/// </summary>
		public void Extract(out int month, out int day, out int hour, out int minute, out int second, out int tick)
		{
			int t = Ticks;
			month = t/TICKS_PER_MONTH;
			t -= month*TICKS_PER_MONTH;
			day = t/TICKS_PER_DAY;
			t -= day*TICKS_PER_DAY;
			hour = t/TICKS_PER_HOUR;
			t -= hour*TICKS_PER_HOUR;
			minute = t/TICKS_PER_MINUTE;
			t -= minute*TICKS_PER_MINUTE;
			second = t/TICKS_PER_SECOND;
			tick = t & FRACTION_PART_MASK;
			++month;
			++day;
		}

		/// <summary>
		/// Returns this GameTime, unless it is outside the given range, in which case the closest min- or max-time is returned.
		/// </summary>
		/// <param name="min">Minimum GameTime that is allowed.</param>
		/// <param name="max">Maximum GameTime that is allowed.</param>
		public GameTime GetClamped(GameTime min, GameTime max)
		{
			// min is tested before max, so when min is later than max a value below min still
			// returns min.
			if (Ticks < min.Ticks)
				return min;
			
			if (Ticks > max.Ticks)
				return max;
			
			return this;
		}

		/// <summary>
		/// Returns this GameTime, unless it is later than the given GameTime, in which case the given GameTime is returned.
		/// </summary>
		public GameTime NoLaterThan(GameTime maxTime)
		{
			return Ticks <= maxTime.Ticks ? this : maxTime;
		}

		/// <summary>
		/// Returns this GameTime, unless it is earlier than the given GameTime, in which case the given GameTime is returned.
		/// </summary>
		public GameTime NoEarlierThan(GameTime minTime)
		{
			return Ticks >= minTime.Ticks ? this : minTime;
		}

		// Implicit conversions
		public static implicit operator DateTime (GameTime t)
		{
			// Counts from DateTime's zero point in year 1. A negative Ticks makes the DateTime
			// constructor throw ArgumentOutOfRangeException.
			return new DateTime((long)t.Ticks * DATETIME_TICKS_PER_GAMETIME_TICKS);
		}

		public static implicit operator TimeSpan(GameTime t)
		{
			// TimeSpan accepts negative tick counts, so negative values convert.
			return new TimeSpan((long)t.Ticks * DATETIME_TICKS_PER_GAMETIME_TICKS);
		}

		// Explicit conversions
		public static explicit operator GameTime(DateTime t)
		{
			// The long tick count is multiplied as float and truncated, so large values lose
			// precision. One second, 10,000,000 DateTime ticks, maps to 8 game ticks up to float
			// rounding.
			return new GameTime((int)(t.Ticks * GAMETIME_TICKS_PER_DATETIME_TICKS));
		}

		public static explicit operator GameTime(TimeSpan t)
		{
			return new GameTime((int)(t.Ticks * GAMETIME_TICKS_PER_DATETIME_TICKS));
		}

		// Compare to
		public int CompareTo(object obj)
		{
			// Any object that is not a GameTime, null included, compares as equal.
			if (obj is GameTime)
			{
				return Ticks - ((GameTime)obj).Ticks;
			}
			return 0;
		}

		public int CompareTo(GameTime other)
		{
			// The result is the tick difference, negative when this value is earlier.
			return Ticks - other.Ticks;
		}

		public static readonly GameTime OneSecond   = new GameTime(TICKS_PER_SECOND);
		public static readonly GameTime TwoSeconds  = new GameTime(TICKS_PER_SECOND*2);
		public static readonly GameTime ThreeSeconds= new GameTime(TICKS_PER_SECOND*3);
		public static readonly GameTime OneMinute   = new GameTime(TICKS_PER_MINUTE);
		public static readonly GameTime TwoMinutes	= new GameTime(TICKS_PER_MINUTE*2);
		public static readonly GameTime ThreeMinutes= new GameTime(TICKS_PER_MINUTE*3);
		public static readonly GameTime OneHour		= new GameTime(TICKS_PER_HOUR);
		public static readonly GameTime OneDay		= new GameTime(TICKS_PER_DAY);
		public static readonly GameTime OneMonth	= new GameTime(TICKS_PER_MONTH);


		// Operators

		public static bool operator ==(GameTime lhs, GameTime rhs)
		{
			return lhs.Ticks == rhs.Ticks;
		}

		public static bool operator !=(GameTime lhs, GameTime rhs)
		{
			return !(lhs.Ticks == rhs.Ticks);
		}

		public override bool Equals(object obj)
		{
			return obj is GameTime && Ticks == ((GameTime) (obj)).Ticks;
		}

		public bool Equals(GameTime other)
		{
			return Ticks == other.Ticks;
		}

		public static bool operator <(GameTime lhs, GameTime rhs)
		{
			return lhs.Ticks < rhs.Ticks;
		}

		public static bool operator >(GameTime lhs, GameTime rhs)
		{
			return lhs.Ticks > rhs.Ticks;
		}

		public static bool operator <=(GameTime lhs, GameTime rhs)
		{
			return lhs.Ticks <= rhs.Ticks;
		}

		public static bool operator >=(GameTime lhs, GameTime rhs)
		{
			return lhs.Ticks >= rhs.Ticks;
		}

		/// <summary>
		/// Whoa! GameTime++ lets you step through GameTime by one ticks a time! Is that fun or what?
		/// </summary>
		public static GameTime operator ++(GameTime t)
		{
			// t is a copy of the operand, so the increment is applied to it and returned, and C#
			// assigns the result back to the variable.
			t.Ticks++;
			return t;
		}

        public static GameTime operator --(GameTime t)
        {
            t.Ticks--;
            return t;
        }

		public static GameTime operator +(GameTime lhs, GameTime rhs)
		{
			return new GameTime(lhs.Ticks + rhs.Ticks);
		}

		public static GameTime operator +(GameTime lhs, int rhs)
		{
			return new GameTime(lhs.Ticks + rhs);
		}

		public static GameTime operator +(int lhs, GameTime rhs)
		{
			return new GameTime(lhs + rhs.Ticks);
		}

		public static GameTime operator +(GameTime operand)
		{
			return operand;
		}

		public static GameTime operator -(GameTime lhs, GameTime rhs)
		{
			return new GameTime(lhs.Ticks - rhs.Ticks);
		}

		public static GameTime operator -(GameTime lhs, int rhs)
		{
			return new GameTime(lhs.Ticks - rhs);
		}

		public static GameTime operator -(GameTime operand)
		{
			return new GameTime(-operand.Ticks);
		}

		public static readonly GameTime Zero = new GameTime(0);

		/// <summary>
		/// The scaling operators truncate the product toward zero, so 13 ticks × 0.5 gives 6.
		/// </summary>
		public static GameTime operator *(GameTime lhs, double rhs)
		{
			return new GameTime((int)(lhs.Ticks * rhs));
		}

		public static GameTime operator *(double lhs, GameTime rhs)
		{
			return new GameTime((int)(rhs.Ticks * lhs));
		}

		public static GameTime operator *(GameTime lhs, float rhs)
		{
			return new GameTime((int)(lhs.Ticks * rhs));
		}

		public static GameTime operator *(float lhs, GameTime rhs)
		{
			return new GameTime((int)(rhs.Ticks * lhs));
		}

		public static GameTime operator *(GameTime lhs, int rhs)
		{
			return new GameTime(lhs.Ticks * rhs);
		}

		public static GameTime operator *(int lhs, GameTime rhs)
		{
			return new GameTime(rhs.Ticks * lhs);
		}

		public static GameTime operator /(GameTime lhs, double rhs)
		{
			return new GameTime((int)(lhs.Ticks / rhs));
		}

		public static GameTime operator /(GameTime lhs, float rhs)
		{
			return new GameTime((int)(lhs.Ticks / rhs));
		}

		public static GameTime operator /(GameTime lhs, int rhs)
		{
			return new GameTime(lhs.Ticks / rhs);
		}

		/// <summary>
		/// Divides the tick counts and wraps the ratio as a GameTime, so two minutes divided by one
		/// minute is a GameTime of 2 ticks. A zero divisor throws DivideByZeroException.
		/// </summary>
		public static GameTime operator /(GameTime lhs, GameTime rhs)
		{
			return new GameTime(lhs.Ticks / rhs.Ticks);
		}

		/// <summary>
		/// Takes the modulo in double, then truncates it to int.
		/// </summary>
		public static GameTime operator %(GameTime lhs, double rhs)
		{
			return new GameTime((int)((double)lhs.Ticks % rhs));
		}

		public static GameTime operator %(GameTime lhs, float rhs)
		{
			return new GameTime((int)((float)lhs.Ticks % rhs));
		}

		public static GameTime operator %(GameTime lhs, int rhs)
		{
			// The C# remainder takes the sign of the dividend, so -10 % 8 is -2 ticks.
			return new GameTime(lhs.Ticks % rhs);
		}

		public static GameTime operator %(GameTime lhs, GameTime rhs)
		{
			return new GameTime(lhs.Ticks % rhs.Ticks);
		}

		/// <summary>To byte array</summary>
		public static readonly ToBytesMethod ToBytes = obj =>
		{
			var ticks = ((GameTime) obj).Ticks;
			var bytes = new byte[4];
			// Writes big-endian, most significant byte first, so 8 ticks becomes 0, 0, 0, 8. The
			// earlier cast throws InvalidCastException if obj is not a boxed GameTime.
			bytes[0] = (byte)(ticks >> 24);
			bytes[1] = (byte)((ticks >> 16) & 0xff);
			bytes[2] = (byte)((ticks >> 8) & 0xff);
			bytes[3] = (byte)(ticks & 0xff);
			return bytes;
		};

		/// <summary>From byte array</summary>
		public static readonly FromBytesMethod FromBytes = bytes =>
		{
			// Reassembles the big-endian bytes. The sbyte cast on the top byte keeps the sign, so
			// four 0xFF bytes read back as -1.
			var tick = ((((sbyte)bytes[0]) << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3]);
			return new GameTime(tick);
		};

        /// <summary>
        /// Equals 7, the low three bits that hold the sub-second tick. It works as a mask only
        /// because TICKS_PER_SECOND is a power of two.
        /// </summary>
        private const int FRACTION_PART_MASK = TICKS_PER_SECOND - 1;
        /// <summary>
        /// Selects every bit above the fraction, that is, the whole seconds.
        /// </summary>
        private const int INTEGRAL_PART_MASK = ~FRACTION_PART_MASK;
        private const int HALF_SECOND = TICKS_PER_SECOND / 2;
	}
}
