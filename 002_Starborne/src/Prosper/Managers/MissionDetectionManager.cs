/*
 * Answers how visible a mission is to an observing player by delegating to one static
 * IMissionDetectionHandler. AssignHandler must run before GetVisibilityOf, and the handler stays
 * until replaced, as this manager has no release method.
 */
using Prosper.GameEvents;
using Starborne.Commons.Detection;
using System;

namespace Prosper.Managers
{
    public static class MissionDetectionManager
    {
        private static IMissionDetectionHandler _handler;

        static IMissionDetectionHandler Handler
        {
            get
            {
                if(_handler == null)
                    throw new ArgumentException("MissionDetectionManager: No handler assigned!");
                return _handler;
            }
        }

        public static void AssignHandler(IMissionDetectionHandler handler)
        {
            _handler = handler;
        }

        public static Visibility GetVisibilityOf(Player observer, Mission mission)
        {
            return _handler.GetVisibilityOf(observer, mission);
        }
    }
}
