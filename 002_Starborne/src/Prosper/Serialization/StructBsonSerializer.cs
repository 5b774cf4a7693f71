/*
 * Writes any value type to BSON by reflection, as a document of its public instance fields
 * followed by its writable public properties, each serialized by its declared type. Reading
 * creates a default instance of the nominal type and sets each member whose name matches an
 * element name. Both directions take the type from args.NominalType, not from the runtime value.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson;
using System.Reflection;

namespace Prosper.Serialization
{
	public class StructBsonSerializer : IBsonSerializer
	{
		public StructBsonSerializer() { }

		/// <summary>
		/// Any struct: the type to read or write comes from the args' NominalType.
		/// </summary>
		public Type ValueType
		{
			get { return typeof(System.ValueType); }
		}

		public void Serialize(BsonSerializationContext context, BsonSerializationArgs args, object value)
		{
			var bsonWriter = context.Writer;
			var nominalType = args.NominalType;
			// Serialize fields
			var fields = nominalType.GetFields(BindingFlags.Instance | BindingFlags.Public);
			var properties = nominalType.GetProperties(BindingFlags.Instance | BindingFlags.Public);

			// Properties without a setter are left out, so only members that Deserialize can set
			// back get written.
			List<PropertyInfo> setables = new List<PropertyInfo>();
			foreach(var property in properties)
			{
				if(property.CanWrite)
					setables.Add(property);
			}

			bsonWriter.WriteStartDocument();

			foreach (var field in fields)
			{
				bsonWriter.WriteName(field.Name);
				BsonSerializer.Serialize(bsonWriter, field.FieldType, field.GetValue(value));
			}
			foreach (var prop in setables)
			{
				bsonWriter.WriteName(prop.Name);
				BsonSerializer.Serialize(bsonWriter, prop.PropertyType, prop.GetValue(value, null));
			}

			bsonWriter.WriteEndDocument();
		}

		public object Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
		{
			var bsonReader = context.Reader;
			var actualType = args.NominalType;
			// CreateInstance gives the struct's default value boxed, so members absent from the
			// document keep their defaults; reflection sets values on this box, which is the
			// object returned.
			var obj = Activator.CreateInstance(actualType);

			bsonReader.ReadStartDocument();

			while (bsonReader.ReadBsonType() != BsonType.EndOfDocument)
			{
				var field = bsonReader.ReadName();

				var fieldInfo = actualType.GetField(field);
				if(fieldInfo != null)
				{
					var fieldObj = BsonSerializer.Deserialize(bsonReader, fieldInfo.FieldType);
					fieldInfo.SetValue(obj, fieldObj);
				}

				var propInfo = actualType.GetProperty(field);
				if(propInfo != null)
				{
					var propObj = BsonSerializer.Deserialize(bsonReader, propInfo.PropertyType);
					propInfo.SetValue(obj, propObj, null);
				}
			}

			bsonReader.ReadEndDocument();
			return obj;
		}
	}
}
