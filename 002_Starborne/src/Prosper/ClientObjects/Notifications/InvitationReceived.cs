/*
 * Persistent notification for a received invitation; it adds no fields of its own.
 */
namespace Prosper.ClientObjects.Notifications
{
    public class InvitationReceived : PersistentNotification
    {
        public InvitationReceived() : base() { }
    }
}
