using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Entities;

namespace Starborne.Commons.Entities
{
    /// <summary>
    /// Represents a single object that is serializable to a mongo database.
    /// </summary>
    /// <typeparam name="TKey">The type that represents this entity's unique Id.</typeparam>
    public abstract class AEntity<TKey> : AObject, IMongoEntity<TKey>
    {
        /// <summary>
        ///  Gets or sets the unique identifier.
        /// </summary>
        [BsonId]
        public virtual TKey Id { get; set; }

        /// <summary>
        /// Gets or sets the date of the identifier creation.
        /// </summary>
        [BsonElement("date_created")]
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// The creation time is set in UTC when an object is built. Loading from the database
        /// overwrites it with the stored value.
        /// </summary>
        protected AEntity()
        {
            DateCreated = DateTime.UtcNow;
        }
    }
}
