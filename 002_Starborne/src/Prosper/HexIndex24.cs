/*
 * Packs a hex-grid coordinate pair into three bytes: each of Q and R is a 12-bit signed value
 * whose high 8 bits sit in its own signed byte and whose low 4 bits share the third byte, with Q
 * in the high nibble and R in the low one. The getters, setters and both HexIndex conversions
 * split and rejoin these parts. The byte, int and delegate forms all read and write the same q, r,
 * shared order. The Pack/Unpack pairs trade the top bit of the first two bytes for extra flags.
 */
namespace Prosper
{
	using System;
	
	/// <summary>
	/// A HexIndex is 3 bytes: Q, R, and 4 bits each
	/// </summary>
	public struct HexIndex24 : IByteWriter
	{
		public void Write(byte[] bytes, ref int i)
		{
			bytes[i++] = (byte) this._q;
			bytes[i++] = (byte) this._r;
			bytes[i++] = this._shared;
		}
		public int ByteCount
		{
			get
			{
				return 3;
			}
		}

		/// <summary>
		/// Bytes 1 and 2 are stored as sbytes, range -128 to 127 ([-8,-8] to [7,7])
		/// </summary>
		private sbyte _q, _r;
		/// <summary>
		/// Byte 3 contains the rest of the data ("16x16")
		/// When unnecessary, 2 bits each may be used to store additional info
		/// </summary>
		private byte _shared;

		public int Q
		{
			get
			{
				// Unknown's fields would otherwise decode to a real coordinate, (-128<<4)|15 =
				// -2033, so it is checked first and reported as int.MinValue.
				if (this != Unknown)
					return (this._q << 4) | (this._shared >> 4);
				else
					return int.MinValue;
			}
			set
			{
				// The arithmetic shift keeps the sign in the high part: Q = -1 stores _q = -1 and
				// nibble 0xF, which the getter rejoins as (-1<<4)|15 = -1, while Q = 20 stores 1
				// and 4.
				this._q = (sbyte) (value >> 4);
				// Only the high nibble is replaced, so R's low bits in the same byte survive.
				this._shared = (byte)((((byte)value & 0x0F) << 4) | (this._shared & 0x0F));
			}
		}

		public int R
		{
			get
			{
				if (this != Unknown)
					return (this._r << 4) | (this._shared & 0x0F);
				else
					return int.MinValue;
			}
			set
			{
				this._r = (sbyte) (value >> 4);
				// Mirrors the Q setter, keeping Q's nibble in the high half of the shared byte.
				this._shared = (byte) ((this._shared & 0xF0) | ((byte) value & 0x0F));
			}
		}

		public static implicit operator HexIndex(HexIndex24 index)
		{
			// Checked before the arithmetic so Unknown maps to HexIndex.Unknown rather than to the
			// coordinate its bits would decode to.
			if (index == Unknown)
				return HexIndex.Unknown;
			
			return new HexIndex((index._q << 4) | (index._shared >> 4), (index._r << 4) | (index._shared & 0x0F));
		}

		public static explicit operator HexIndex24 (HexIndex index)
		{
			if (index == HexIndex.Unknown)
				return Unknown;

			return new HexIndex24()
			{
				_q = (sbyte) (index.Q >> 4),
				_r = (sbyte) (index.R >> 4),
				_shared = (byte)(((index.Q & 0x0F) << 4) | (index.R & 0x0F))
			};
		}

		/// <summary>
		/// Sequentially parses a hexindex from a byte array and modifies the index accordingly.
		/// </summary>
		/// <param name="bytes">Byte array containing a hexadecimal index.</param>
		/// <param name="i">Index of the first significant byte.</param>
		public HexIndex24 (byte[] bytes, ref int i)
		{
			this._q = (sbyte) bytes[i++];
			this._r = (sbyte) bytes[i++];
			this._shared = bytes[i++];
		}

		/// <summary>
		/// Reads the layout that Bytes produces: bits 16-23 become _q, bits 8-15 become _r and bits
		/// 0-7 become _shared, while the top byte is ignored.
		/// </summary>
		public HexIndex24 (int bytes)
		{
			// Warning: arithmetic right shift on negative ints is preserved in casts to lower byte sizes
			this._q = (sbyte) (bytes << 8 >> 24);
			this._r = (sbyte) (bytes << 16 >> 24 & 0xFF);
			this._shared = (byte) (bytes & 0xFF);
		}

		public HexIndex24 (byte byte1, byte byte2, byte byte3)
		{
			this._q = (sbyte) byte1;
			this._r = (sbyte) byte2;
			this._shared = byte3;
		}

		public void WriteBytes (byte[] bytes, int index)
		{
			bytes[index] = (byte) this._q;
			bytes[index+1] = (byte) this._r;
			bytes[index+2] = this._shared;
		}

		public void ReadBytes (byte[] bytes, int index)
		{
			this._q = (sbyte) bytes[index];
			this._r = (sbyte) bytes[index+1];
			this._shared = bytes[index+2];
		}

		public int Bytes
		{
			get
			{
				// _q is sign-extended by the shift, so a negative Q gives a negative int, whereas
				// GetHashCode casts _q to byte first and stays non-negative.
				return (this._q << 16) | (((byte)this._r) << 8) | this._shared;
			}
		}

		public byte Byte1
		{
			get
			{
				return unchecked ((byte) this._q);
			}
		}

		public byte Byte2
		{
			get
			{
				return unchecked ((byte) this._r);
			}
		}

		public byte Byte3
		{
			get
			{
				return unchecked (this._shared);
			}
		}

		/// <summary>
		/// Each flag replaces bit 7 of a coordinate byte, so the pair round-trips only while _q and
		/// _r lie in -64..63, that is Q and R in -1024..1023.
		/// </summary>
		public void PackWithExtraData (bool first, bool second, out byte b1, out byte b2, out byte b3)
		{
			unchecked
			{
				b1 = (byte) ((this._q & 0x7F) | (first ? 0x80 : 0x00));
				b2 = (byte) ((this._r & 0x7F) | (second ? 0x80 : 0x00));
				b3 = this._shared;
			}
		}

		public void UnpackWithExtraData (out bool first, out bool second, byte b1, byte b2, byte b3)
		{
			unchecked
			{
				first = (b1 & 0x80) > 0;
				second = (b2 & 0x80) > 0;
				// Shifting left and then arithmetically right copies bit 6 into bit 7: packed 0x7D
				// (from _q = -3) becomes 0xFA, which is -6, and then -3.
				this._q = (sbyte) ((sbyte) (b1 << 1) >> 1);
				this._r = (sbyte) ((sbyte) (b2 << 1) >> 1);
				this._shared = b3;
			}
		}

		public void PackWithExtraData (byte twoBits, out byte b1, out byte b2, out byte b3)
		{
			unchecked
			{
				// Bit 1 of twoBits goes to b1's top bit and bit 0 goes to b2's.
				b1 = (byte) ((this._q & 0x7F) | ((twoBits & 0x02) << 6));
				b2 = (byte) ((this._r & 0x7F) | ((twoBits & 0x01) << 7));
				b3 = this._shared;
			}
		}

		public void UnpackWithExtraData (out byte twoBits, byte b1, byte b2, byte b3)
		{
			unchecked
			{
				twoBits = (byte) (((b1 & 0x80) >> 6) | ((b2 & 0x80) >> 7));
				this._q = (sbyte) ((sbyte) (b1 << 1) >> 1);
				this._r = (sbyte) ((sbyte) (b2 << 1) >> 1);
				this._shared = b3;
			}
		}

		public override string ToString()
		{
			if (this != Unknown)
				return string.Format("[{0},{1}]", this.Q, this.R);
			else
				return "[Unknown]";
		}

		public override int GetHashCode()
		{
			return (((byte)this._q) << 16) | (((byte)this._r) << 8) | this._shared;
		}

		public override bool Equals(object obj)
		{
			// A HexIndex is compared after narrowing through the explicit operator, which maps
			// Unknown to Unknown before the field-wise test.
			if (obj is HexIndex24)
				return this == (HexIndex24)obj;

			if (obj is HexIndex)
				return this == (HexIndex24)(HexIndex)obj;

			return false;
		}

		public static bool operator==(HexIndex24 lhs, HexIndex24 rhs)
		{
			return lhs._q == rhs._q && lhs._r == rhs._r && lhs._shared == rhs._shared;
		}

		public static bool operator!=(HexIndex24 lhs, HexIndex24 rhs)
		{
			return lhs._q != rhs._q || lhs._r != rhs._r || lhs._shared != rhs._shared;
		}

		/// <summary>
		/// Uses the same three-byte order as Write, and FromBytes reads it back from offset 0.
		/// </summary>
		public static readonly ToBytesMethod ToBytes = (obj) =>
		{
			var index = (HexIndex24)obj;
			return new byte[] { (byte) index._q, (byte) index._r, index._shared };
		};

		public static readonly FromBytesMethod FromBytes = (bytes) =>
		{
			return new HexIndex24
			{
				_q = (sbyte) bytes[0],
				_r = (sbyte) bytes[1],
				_shared = bytes[2]
			};
		};

		public static readonly HexIndex24 Unknown = new HexIndex24() { _q = (sbyte) -128, _r = (sbyte) -128, _shared = 0xFF };
		public static readonly HexIndex24 Zero = new HexIndex24() { _q = 0, _r = 0, _shared = 0 };
		public static readonly HexIndex24 One = new HexIndex24() { _q = 0, _r = 0, _shared = 1 + (1 << 4) };
		/// <summary>
		/// Directions are stored already split: Left is Q = -1, kept as _q = -1 with nibble 0xF,
		/// since (-1&lt;&lt;4)|15 = -1.
		/// </summary>
		public static readonly HexIndex24 Left = new HexIndex24() { _q = -1, _r = 0, _shared = ((1<<4)-1) << 4 };
		public static readonly HexIndex24 Right = new HexIndex24() { _q = 0, _r = 0, _shared = 1 << 4 };
		public static readonly HexIndex24 ForwardLeft = new HexIndex24() { _q = 0, _r = -1, _shared = (1<<4) - 1 };
		public static readonly HexIndex24 BackRight = new HexIndex24() { _q = 0, _r = 0, _shared = 1 };
		public static readonly HexIndex24 ForwardRight = new HexIndex24() { _q = 0, _r = -1, _shared = (1<<4) + ((1<<4) - 1) };
		public static readonly HexIndex24 BackLeft = new HexIndex24() { _q = -1, _r = 0, _shared = 1 + (((1<<4)-1) << 4) };
	}
}
