/*
 * Base for every persisted item cache. It holds the MongoDB-mapped data all caches share: id,
 * version, owner, level, template, description and receipt time in ticks. Subclasses supply the
 * category, type, rarity and copy method, and the discriminator attributes let a stored document
 * be read back as the matching subclass.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Entities;
using DravaRix;
using Starborne.Commons.Entities.Caches.Claimed;

namespace Starborne.Commons.Entities.Caches
{
    /// <summary>
    /// RootClass plus the known-types list lets the driver write a type discriminator and pick the
    /// right subclass on read, so a new subclass must be listed here to load.
    /// </summary>
    [BsonDiscriminator(RootClass = true)]
    [BsonKnownTypes(typeof(RandomCache), typeof(BundleCache), typeof(TradeCache), typeof(AchievementCache))]
    public abstract class ACache : AObject, IMongoEntity<int>
    {
        [BsonElement("id")] public int Id { get; set; }

        [BsonElement("ver")] public int Version { get; set; }

        [BsonIgnore] protected string _name;

        [BsonElement("name")]
        public string Name
        {
            // With no stored name, the label is the rarity and type enum names joined by a space.
            get { return _name ?? string.Format("{0} {1}", CacheRarity, CacheType); }
            set { _name = value; }
        }

        [BsonElement("oId")]
        public short OwnerId { get; set; }

        [BsonElement("level")]
        public int CacheLevel { get; set; }

        [BsonElement("templateId")]
        public int TemplateId { get; set; }

        [BsonElement("desc")]
        public string Description { get; set; }

        [BsonElement("dateRec")]
        public long DateReceivedTicks { get; set; }

        [BsonElement("cat")]
        public abstract CacheCategory Category { get; }

        [BsonElement("cType")]
        public abstract CacheType CacheType { get; set; }

        [BsonElement("rType")]
        public abstract CacheRarity CacheRarity { get; set; }

        public abstract ACache GetCopy();

    }
}
