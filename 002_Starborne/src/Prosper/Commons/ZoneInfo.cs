using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.Commons {

    public class ZoneInfo {

        [BsonElement("zId")]
        public int ZoneId { get; set; }

        [BsonElement("name")]
        public string Name { get; set; }

        [BsonElement("count")]
        public int PlayerCount { get; set; }

        [BsonElement("cap")]
        public int PlayerCapacity { get; set; }

        public bool IsFull() {
            // A capacity of 0 or less means full, whatever PlayerCount is; otherwise full once
            // PlayerCount reaches PlayerCapacity.
            return PlayerCapacity <= 0 || PlayerCount >= PlayerCapacity;
        }

    }

}
