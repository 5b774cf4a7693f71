namespace Prosper {
    using System;

    using MongoDB.Bson;
    using MongoDB.Bson.IO;
    using MongoDB.Bson.Serialization;

    /// <summary>
    /// Enables the serialization of DualKey to a bson document
    /// </summary>
    public class DualKeySerializer : IBsonSerializer {

        #region Public Methods and Operators

        /// <summary>
        /// Gets the type this serializer reads and writes.
        /// </summary>
        public Type ValueType {
            get { return typeof(DualKey); }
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
        /// A deserialized version of the DualKey
        /// </returns>
        public object Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args) {
            // The value is stored as one BSON binary field and rebuilt from its bytes.
            return (DualKey)DualKey.FromBytes(context.Reader.ReadBytes());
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
            // The value must be a DualKey, or the cast throws; Serialize and Deserialize must use
            // the same byte layout.
            var dualKey = (DualKey)value;
            context.Writer.WriteBytes(DualKey.ToBytes(dualKey));
        }

        #endregion
    }
}
