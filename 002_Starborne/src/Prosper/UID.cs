namespace Prosper
{
	using System;
	using MongoDB.Bson.IO;
	using MongoDB.Bson.Serialization;
	using MongoDB.Bson.Serialization.Attributes;
	using DravaRix;

	public class UIDSerializer : IBsonSerializer {
		public Type ValueType
		{
			get { return typeof(UID); }
		}

		public object Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
		{
			return (UID)UID.FromBytes(context.Reader.ReadBytes());
		}

		/// <summary>
		/// Always written as the fixed 6-byte array from UID.ToBytes.
		/// </summary>
		public void Serialize(BsonSerializationContext context, BsonSerializationArgs args, object value)
		{
			context.Writer.WriteBytes(UID.ToBytes(value));
		}
	}
	/// <summary>
	/// UIDs associate objects with their owners and provide serialization and deserialization methods.
	/// </summary>
	[Serializable]
	[BsonSerializer(typeof(UIDSerializer))]
	public struct UID: IByteWriter, IComparable<UID> {

		/// <summary>
		/// Shared by every UID; set by Init, not stored per object.
		/// </summary>
		[BsonIgnore]
		private static uint _nextKey;

		[BsonIgnore]
		public static readonly UID Null = new UID(0, 0);

		/// <summary>
		/// Key if the UID, used as a numeric ID.
		/// </summary>
		/// <value>The key.</value>
		[BsonElement]
		public uint Key;

		/// <summary>
		/// The origin is the Player which originated this object.
		/// </summary>
		/// <value>The origin.</value>
		[BsonElement]
		public short OriginNumber;

		/// <summary>
		/// Compresses a UID into 6 bytes
		/// </summary>
		/// <returns>The bytes.</returns>
		/// <param name="obj">The UID to compress into a byte array</param>
		public static byte[] ToBytes(object obj)
		{
			var uid = (UID)obj;
			var bytes = new byte[6];
			int i = 0;
			uid.Write(bytes, ref i);
			return bytes;
		}
		
		/// <summary>
		/// Decompresses a UID
		/// </summary>
		/// <returns>The UID represented by the bytes</returns>
		/// <param name="bytes">Byte array containing a UID</param>
		public static object FromBytes(byte[] bytes)
		{
			var i = 0;
			return new UID(bytes, ref i);
		}
		
		public void Write(byte[] bytes, ref int i)
		{
			XUInt.Write(Key, bytes, ref i);

			// The Player.None origin is written as 0, so it reads back as origin number 0.
			if (OriginNumber == Player.None.Id)
			{
				bytes[i++] = 0;
				bytes[i++] = 0;
			}
			else
			{
				// Origin is stored big-endian after the key.
				bytes[i++] = (byte) (OriginNumber >> 8);
				bytes[i++] = (byte) (OriginNumber & 0xFF);
			}
		}

		[BsonIgnore]
		public int ByteCount
		{
			get
			{
				return 6;
			}
		}

		/// <summary>
		/// Set the key that the UIDs will be generated from
		/// </summary>
		/// <param name="nextKey">Next key.</param>
		public static void Init(uint nextKey)
		{
			UID._nextKey = nextKey;
		}

		public static uint NextKey
		{
			// Reports the value after the current key without advancing it.
			get { return _nextKey+1; }
		}

		[BsonIgnore]
		public Player Origin
		{
			get { return Player.Number(this.OriginNumber); }
		}

		public UID(uint key, short originNumber)
		{
			Key = key;
			OriginNumber = originNumber;
		}

		public UID(byte[] bytes, ref int i)
			: this(
				bytes.ReadUInt(ref i),
				bytes.ReadShort(ref i)
				)
		{
		}

		public int CompareTo(UID other)
		{
			// Orders by origin, then by key.
			return OriginNumber != other.OriginNumber ? OriginNumber.CompareTo(other.OriginNumber) : Key.CompareTo(other.Key);
		}

		public static explicit operator UID(byte[] bytes)
		{
			var i = 0;
			return new UID(bytes, ref i);
		}

		public static bool operator==(UID lhs, UID rhs)
		{
			return lhs.Key == rhs.Key && lhs.OriginNumber == rhs.OriginNumber;
		}

		public static bool operator!=(UID lhs, UID rhs)
		{
			return lhs.Key != rhs.Key || lhs.OriginNumber != rhs.OriginNumber;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is UID))
				return false;
			return this == (UID)obj;
		}

		public override int GetHashCode()
		{
			// << binds tighter than ^, so the origin is shifted into the upper 16 bits before the
			// XOR.
			return (int)Key ^ OriginNumber << 16;
		}

		public override string ToString()
		{
			// Key is shown as 8 hex digits.
			return string.Format("{0}:{1:X8}", this.Origin, this.Key);
		}
	}
}
