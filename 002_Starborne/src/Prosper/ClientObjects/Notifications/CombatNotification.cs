/*
 * Position-bound notification that points to a combat report by its MongoDB ObjectId.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.ClientObjects.Notifications
{
    public class CombatNotification : PositionBoundNotification
    {
        [BsonElement("rId")]
        public ObjectId ReportId { get; set; }
    }
}
