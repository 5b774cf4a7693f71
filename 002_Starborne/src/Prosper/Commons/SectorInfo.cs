/*
 * Holds a sector's zones, stored under the element name zones.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.Commons {

    public class SectorInfo : AObject {

        [BsonElement("zones")]
        public ZoneInfo[] Zones { get; set; }
    }

}
