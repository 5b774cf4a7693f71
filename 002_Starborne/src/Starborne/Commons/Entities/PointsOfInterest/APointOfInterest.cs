/*
 * Base for a map entity with a hex position that only subclasses can set, a type, and an ordering
 * each subclass must define.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;

namespace Starborne.Commons.Entities.PointsOfInterest
{
    public abstract class APointOfInterest : AEntity<Int32>, IComparable
    {
        [BsonElement("pos")]
        public HexIndex Position { get; protected set; }

        public abstract PointOfInterestType Type { get; }

        protected APointOfInterest()
        {
            
        }

        public abstract int CompareTo(object obj);
    }
}
