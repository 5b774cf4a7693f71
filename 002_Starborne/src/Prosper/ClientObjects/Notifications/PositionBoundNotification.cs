/*
 * Persistent notification tied to a map position, given as a HexIndex.
 */
namespace Prosper.ClientObjects.Notifications
{
    public class PositionBoundNotification : PersistentNotification
    {
        public HexIndex Position { get; set; }
    }
}
