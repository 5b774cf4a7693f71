namespace DravaRix
{
	/// <summary>
	/// Readers for byte arrays, the counterparts of the Write helpers on int, uint, short and
	/// string: each reads at i and advances i past what it read.
	/// </summary>
	public static class XByteArray
	{
		/// <summary>
		/// Reads four bytes big-endian, as XInt.Write writes them.
		/// </summary>
		public static int ReadInt(this byte[] bytes, ref int i)
		{
			return bytes[i++] << 24 | bytes[i++] << 16 | bytes[i++] << 8 | bytes[i++];
		}

		/// <summary>
		/// Reads four bytes big-endian, as XUInt.Write writes them.
		/// </summary>
		public static uint ReadUInt(this byte[] bytes, ref int i)
		{
			return (uint)ReadInt(bytes, ref i);
		}

		/// <summary>
		/// Reads two bytes big-endian, high byte first.
		/// </summary>
		public static short ReadShort(this byte[] bytes, ref int i)
		{
			return (short)(bytes[i++] << 8 | bytes[i++]);
		}

		/// <summary>
		/// Reads length characters of two raw bytes each in machine byte order, as XString.Write
		/// writes them (no length prefix and no terminator).
		/// </summary>
		public static string ReadString(this byte[] bytes, ref int i, int length)
		{
			var chars = new char[length];
			System.Buffer.BlockCopy(bytes, i, chars, 0, length * 2);
			i += length * 2;
			return new string(chars);
		}
	}
}
