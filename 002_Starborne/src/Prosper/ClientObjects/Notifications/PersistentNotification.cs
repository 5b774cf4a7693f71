/*
 * Base notification: an int-keyed entity with an owner id, a title and a message, which the other
 * notification types extend.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons;
using Starborne.Commons.Entities;

namespace Prosper.ClientObjects.Notifications
{
    public class PersistentNotification : AEntity<int>
    {
        public short OwnerId { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
