/*
 * Formats a byte or short as base-2 digits zero-padded to its bit width, then passes that text, a
 * space and -4 to XString.Insert.
 */
using System;

namespace DravaRix {
	/// <summary>
	/// Binary Helper for Binary based stuff
	/// </summary>
	public static class BinaryHelper {
		public static string ToBinaryString(this byte thisValue) {
			return XString.Insert(Convert.ToString(thisValue, 2).PadLeft(8, '0'), " ", -4);
		}

		public static string ToBinaryString(this short thisValue) {
			return XString.Insert(Convert.ToString(thisValue, 2).PadLeft(16, '0'), " ", -4);
		}
	}
}
