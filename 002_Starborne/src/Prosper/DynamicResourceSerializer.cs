namespace Prosper {
    using System;

    using MongoDB.Bson;
    using MongoDB.Bson.IO;
    using MongoDB.Bson.Serialization;

    /// <summary>
    /// Enables the serialization of DynamicResource to a bson document
    /// </summary>
    public class DynamicResourceSerializer : IBsonSerializer {
        #region Public Methods and Operators

        /// <summary>
        /// Gets the type this serializer reads and writes.
        /// </summary>
        public Type ValueType {
            get { return typeof(DynamicResource); }
        }

        /// <summary>
        /// Deserializes the specified bson reader.
        /// </summary>
        /// <param name="context">
        /// The deserialization context, holding the bson reader.
        /// </param>
        /// <param name="args">
        /// The deserialization args.
        /// </param>
        /// <returns>
        /// A deserialized version of the DynamicResource
        /// </returns>
        public object Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args) {
            // The resource is stored as one BSON binary field and rebuilt from its bytes.
            return (DynamicResource)DynamicResource.FromBytes(context.Reader.ReadBytes());
        }

        /// <summary>
        /// Serializes the specified writer.
        /// </summary>
        /// <param name="context">
        /// The serialization context, holding the writer.
        /// </param>
        /// <param name="args">
        /// The serialization args.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public void Serialize(BsonSerializationContext context, BsonSerializationArgs args, object value) {
            var resource = (DynamicResource)value;
            // Here ToBytes is a delegate invoked on the value; the bytes it writes must be
            // readable by FromBytes above.
            context.Writer.WriteBytes(DynamicResource.ToBytes.Invoke(resource));
        }

        #endregion
    }
}
