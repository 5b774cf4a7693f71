/*
 * Notification of a star mission reward: the mission's hex, the hex being returned to, and the
 * metals, gas and crystals gained.
 */
namespace Prosper.ClientObjects.Notifications
{
    public class StarMissionRewardReceived : PersistentNotification
    {
        public HexIndex StarMissionPosition { get; set; }
        public HexIndex ReturningTo { get; set; }
        public int MetalsGained { get; set; }
        public int GasGained { get; set; }
        public int CrystalsGained { get; set; }
    }
}
