using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace Prosper
{
	/// <summary>
	/// Also the typed IBsonSerializer&lt;HexIndex&gt;, which the served driver's collection serializers
	/// (e.g. Player's List&lt;HexIndex&gt; of dropped hexes) require of their item serializer.
	/// </summary>
	public class HexIndexSerializer : IBsonSerializer<HexIndex>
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

		HexIndex IBsonSerializer<HexIndex>.Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
		{
			return (HexIndex) Deserialize(context, args);
		}

		void IBsonSerializer<HexIndex>.Serialize(BsonSerializationContext context, BsonSerializationArgs args, HexIndex value)
		{
			Serialize(context, args, (object) value);
		}
	}
}
