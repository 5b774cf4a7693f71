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
        /// Deserializes the specified bson reader.
        /// </summary>
        /// <param name="bsonReader">
        /// The bson reader.
        /// </param>
        /// <param name="nominalType">
        /// Type of the nominal.
        /// </param>
        /// <param name="options">
        /// The options.
        /// </param>
        /// <returns>
        /// A deserialized version of the DualKey
        /// </returns>
        public object Deserialize(BsonReader bsonReader, Type nominalType, IBsonSerializationOptions options) {
            // The value is stored as one BSON binary field and rebuilt from its bytes.
            return (DualKey)DualKey.FromBytes(bsonReader.ReadBytes());
        }

        /// <summary>
        /// Deserializes the specified bson reader.
        /// </summary>
        /// <param name="bsonReader">
        /// The bson reader.
        /// </param>
        /// <param name="nominalType">
        /// Type of the nominal.
        /// </param>
        /// <param name="actualType">
        /// Type of the actual.
        /// </param>
        /// <param name="options">
        /// The options.
        /// </param>
        /// <returns>
        /// A deserialized version of the DualKey
        /// </returns>
        public object Deserialize(BsonReader bsonReader, Type nominalType, Type actualType, IBsonSerializationOptions options) {
            // Same as the overload above; the actual type is not used because the bytes always
            // hold a DualKey.
            return (DualKey)DualKey.FromBytes(bsonReader.ReadBytes());
        }

        /// <summary>
        /// Gets the default serialization options
        /// </summary>
        /// <returns></returns>
        public IBsonSerializationOptions GetDefaultSerializationOptions() {
            // No default options; this serializer reads and writes only raw bytes.
            return null;
        }

        /// <summary>
        /// Serializes the specified writer.
        /// </summary>
        /// <param name="bsonWriter">
        /// The writer.
        /// </param>
        /// <param name="nominalType">
        /// Type of the nominal.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="options">
        /// The options.
        /// </param>
        public void Serialize(BsonWriter bsonWriter, Type nominalType, object value, IBsonSerializationOptions options) {
            // The value must be a DualKey, or the cast throws; Serialize and Deserialize must use
            // the same byte layout.
            var dualKey = (DualKey)value;
            bsonWriter.WriteBytes(DualKey.ToBytes(dualKey));
        }

        #endregion
    }
}
