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
        /// A deserialized version of the DynamicResource
        /// </returns>
        public object Deserialize(BsonReader bsonReader, Type nominalType, IBsonSerializationOptions options) {
            // The resource is stored as one BSON binary field and rebuilt from its bytes.
            return (DynamicResource)DynamicResource.FromBytes(bsonReader.ReadBytes());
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
        /// A deserialized version of the DynamicResource
        /// </returns>
        public object Deserialize(BsonReader bsonReader, Type nominalType, Type actualType, IBsonSerializationOptions options) {
            // Same as the overload above; the actual type is ignored and the bytes are always read
            // as a DynamicResource.
            return (DynamicResource)DynamicResource.FromBytes(bsonReader.ReadBytes());
        }

        /// <summary>
        /// Gets the default serialization options
        /// </summary>
        /// <returns></returns>
        public IBsonSerializationOptions GetDefaultSerializationOptions() {
            // No default options are needed for a single binary field.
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
            var resource = (DynamicResource)value;
            // Here ToBytes is a delegate invoked on the value; the bytes it writes must be
            // readable by FromBytes above.
            bsonWriter.WriteBytes(DynamicResource.ToBytes.Invoke(resource));
        }

        #endregion
    }
}
