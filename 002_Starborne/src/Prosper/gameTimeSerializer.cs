using System;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace Prosper
{
	/// <summary>
	/// The error flag on Obsolete makes any compile-time reference to this type a build error.
	/// </summary>
	[Obsolete("Do not use", true)]
	public class GameTimeSerializer : IBsonSerializer
	{
		#region IBsonSerializer Members

		public object Deserialize(BsonReader bsonReader, Type nominalType, IBsonSerializationOptions options)
		{
			// Game time is stored as a plain 32-bit integer of ticks, matching what Serialize
			// writes.
			return new GameTime(bsonReader.ReadInt32());
		}

		public object Deserialize(BsonReader bsonReader, Type nominalType, Type actualType, IBsonSerializationOptions options)
		{
			return new GameTime(bsonReader.ReadInt32());
		}

		public IBsonSerializationOptions GetDefaultSerializationOptions()
		{
			return null;
		}

		public void Serialize(BsonWriter bsonWriter, Type nominalType, object value, IBsonSerializationOptions options)
		{
			bsonWriter.WriteInt32(((GameTime)value).Ticks);
		}

		#endregion
	}
}
