using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace Prosper
{
	public class HexIndexSerializer : IBsonSerializer
	{
		public System.Type ValueType
		{
			get { return typeof(HexIndex); }
		}

	    /// <summary>
	    /// Reads the packed int32 that Serialize writes through HexIndex.Pack.
	    /// </summary>
	    public object Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
		{
			return HexIndex.Unpack(context.Reader.ReadInt32());
		}

		public void Serialize(BsonSerializationContext context, BsonSerializationArgs args, object value)
		{
			var hexIndex = (HexIndex) value;
			context.Writer.WriteInt32(HexIndex.Pack(hexIndex));
		}
	}
}
