/*
 * Notification for an unlocked achievement, storing the achievement id and a player cache slot
 * under short element names.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.ClientObjects.Notifications
{
    public class AchievementUnlocked : PersistentNotification
    {
        [BsonElement("cSl")]
        public int PlayerCacheSlot { get; set; }

        [BsonElement("_aId")]
        public short AchievementId { get; set; }
    }
}
