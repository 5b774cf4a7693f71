using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace Prosper
{
	public class HexIndexSerializer : IBsonSerializer
	{
	    /// <summary>
	    /// Reads the packed int32 that Serialize writes through HexIndex.Pack.
	    /// </summary>
	    public object Deserialize(BsonReader bsonReader, System.Type nominalType, MongoDB.Bson.Serialization.IBsonSerializationOptions options)
		{
			return HexIndex.Unpack(bsonReader.ReadInt32());
		}

		public object Deserialize(BsonReader bsonReader, System.Type nominalType, System.Type actualType, MongoDB.Bson.Serialization.IBsonSerializationOptions options)
		{
			return HexIndex.Unpack(bsonReader.ReadInt32());
		}

		public IBsonSerializationOptions GetDefaultSerializationOptions()
		{
			// Returning null means no default options are supplied for this serializer.
			return null;
		}

		public void Serialize(BsonWriter bsonWriter, System.Type nominalType, object value, IBsonSerializationOptions options)
		{
			var hexIndex = (HexIndex) value;
			bsonWriter.WriteInt32(HexIndex.Pack(hexIndex));
		}
	}
}
