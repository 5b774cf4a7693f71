/*
 * Stores a Formation in BSON as a document holding one array of fleet ids, and rebuilds it from
 * those ids. Serialize walks the formation's fleets and writes each Id as an int; Deserialize
 * reads the ints back in order and passes the list to the Formation constructor.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.IO;
using MongoDB.Bson;

namespace Prosper.Serialization.CustomSerializers
{
	public class FormationSerializer : IBsonSerializer
	{
		#region IBsonSerializer Members

		public Type ValueType
		{
			get { return typeof(Formation); }
		}

		public object Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
		{
			var bsonReader = context.Reader;
			bsonReader.ReadStartDocument();
			// Reads the element name if one comes next, so the array's name is skipped whatever it
			// is.
			if(bsonReader.State == BsonReaderState.Name)
				bsonReader.ReadName();

			bsonReader.ReadStartArray();
			
			var ids = new List<int>();
			// Ids are read as int, as Serialize writes them.
			while(bsonReader.ReadBsonType() != BsonType.EndOfDocument)
			{
				int id = BsonSerializer.Deserialize<int>(bsonReader);
				ids.Add(id);
			}

			bsonReader.ReadEndArray();
			bsonReader.ReadEndDocument();

			return new Formation(ids); 
		}

		public void Serialize(BsonSerializationContext context, BsonSerializationArgs args, object value)
		{
			var bsonWriter = context.Writer;
			bsonWriter.WriteStartDocument();
			// The array is written under the name _f only when the writer is expecting a name.
			if(bsonWriter.State == BsonWriterState.Name)
				bsonWriter.WriteName("_f"); // As a sub-def
			Formation form = value as Formation;

			bsonWriter.WriteStartArray();
			foreach(Fleet f in form)
			{
				BsonSerializer.Serialize(bsonWriter, typeof(int), f.Id);
			}
			bsonWriter.WriteEndArray();
			bsonWriter.WriteEndDocument();
		}

		#endregion
	}
}
