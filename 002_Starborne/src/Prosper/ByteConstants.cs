/*
 * Named byte constants: small counts from 0 to 8, and bit masks whose names spell out their binary
 * digits, so _0000_0110 is 4 + 2 = 6. The masks come in runs of one, two, three and four adjacent
 * set bits, followed by masks with one, two or three adjacent bits cleared.
 */
namespace Prosper {
	public static class ByteConstants
	{
		// do not change
        public const byte ZERO = 0;
        public const byte ONE  = 1;
        public const byte TWO  = 2;
        public const byte THREE= 3;
        public const byte FOUR = 4;
        public const byte FIVE = 5;
        public const byte SIX  = 6;
        public const byte SEVEN= 7;
        public const byte EIGHT= 8;

		//unsigned binary
		public const byte _1000_0000 = 128;
		public const byte _0100_0000 = 64;
		public const byte _0010_0000 = 32;
		public const byte _0001_0000 = 16;
		public const byte _0000_1000 =  8;
		public const byte _0000_0100 =  4;
		public const byte _0000_0010 =  2;
		public const byte _0000_0001 =  1;

		/// <summary>
		/// Two adjacent set bits, for example 192 = 128 + 64.
		/// </summary>
		public const byte _1100_0000 = 192;
		public const byte _0110_0000 =  96;
		public const byte _0011_0000 =  48;
		public const byte _0001_1000 =  24;
		public const byte _0000_1100 =  12;
		public const byte _0000_0110 =   6;
		public const byte _0000_0011 =   3;

		/// <summary>
		/// Three adjacent set bits, for example _0111_0000 is 64 + 32 + 16 = 112.
		/// </summary>
		public const byte _1110_0000 = 224;
		public const byte _0111_0000 =  112;
		public const byte _0011_1000 =   56;
		public const byte _0001_1100 =   28;
		public const byte _0000_1110 =   14;
		public const byte _0000_0111 =    7;

		/// <summary>
		/// Four adjacent set bits, for example _1111_0000 is 128 + 64 + 32 + 16 = 240.
		/// </summary>
		public const byte _1111_0000 = 240;
		public const byte _0111_1000 =  120;
		public const byte _0011_1100 =   60;
		public const byte _0001_1110 =   30;
		public const byte _0000_1111 =   15;

		/// <summary>
		/// Each is 255 minus one single-bit mask above, for example 255 - 128 = 127, so ANDing with
		/// it clears that one bit.
		/// </summary>
		public const byte _0111_1111 =  127;
		public const byte _1011_1111 =  191;
		public const byte _1101_1111 =  223;
		public const byte _1110_1111 =  239;
		public const byte _1111_0111 =  247;
		public const byte _1111_1011 =  251;
		public const byte _1111_1101 =  253;
		public const byte _1111_1110 =  254;

		/// <summary>
		/// Each is the complement of a two-bit mask above: 255 - 192 = 63 and 255 - 96 = 159.
		/// </summary>
		public const byte _0011_1111 =   63;
		public const byte _1001_1111 =  159;
		public const byte _1100_1111 =  207;
		public const byte _1110_0111 =  231;
		public const byte _1111_0011 =  243;
		public const byte _1111_1001 =  249;
		public const byte _1111_1100 =  252;

		/// <summary>
		/// Each is the complement of a three-bit mask above: 255 - 224 = 31 and 255 - 7 = 248.
		/// </summary>
		public const byte _0001_1111 =   31;
		public const byte _1000_1111 =  143;
		public const byte _1100_0111 =  199;
		public const byte _1110_0011 =  227;
		public const byte _1111_0001 =  241;
		public const byte _1111_1000 =  248;

		/// <summary>
		/// All eight bits set.
		/// </summary>
		public const byte _1111_1111 =  255;
	}
}
