/*
 * Reads and writes GameTime as one BSON Int32 holding its Ticks. The class is marked obsolete with
 * the error flag set, so any reference to it fails to compile.
 */
using System;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace Prosper
{
	[Obsolete("Do not use", true)]
	public class GameTimeSerializer : IBsonSerializer
	{
		#region IBsonSerializer Members

		public Type ValueType
		{
			get { return typeof(GameTime); }
		}

		public object Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
		{
			return new GameTime(context.Reader.ReadInt32());
		}

		public void Serialize(BsonSerializationContext context, BsonSerializationArgs args, object value)
		{
			context.Writer.WriteInt32(((GameTime)value).Ticks);
		}

		#endregion
	}
}
