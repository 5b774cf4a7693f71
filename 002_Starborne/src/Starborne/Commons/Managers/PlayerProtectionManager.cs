/*
 * Static pass-through that reads and updates a player's protection state through one shared
 * handler set by AssignHandler; with none assigned, both calls throw on the null field.
 */
using Starborne.Commons.Managers.Handlers;

namespace Starborne.Commons.Managers
{
    public class PlayerProtectionManager
    {
        private static IPlayerProtectionHandler _handler;

        public static void AssignHandler(IPlayerProtectionHandler handler)
        {
            _handler = handler;
        }

        public static bool IsProtected(short playerId)
        {
            return _handler.IsProtected(playerId);

        }

        public static void UpdateProtection(short playerId, bool active)
        {
            _handler.UpdateProtection(playerId, active);

        }
    }
}
