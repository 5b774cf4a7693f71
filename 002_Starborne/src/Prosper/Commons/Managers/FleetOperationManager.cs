using System;
using Starborne.Commons.Events.Movers;
using Prosper.Managers;
using Starborne.Commons;
using Starborne.Commons.Managers;


namespace Prosper.Commons.Managers {

    public static class FleetOperationManager<T> where T : IMover {

        /// <summary>
        /// Each closed generic type T has its own static handler, so each mover type is registered
        /// separately.
        /// </summary>
        private static IFleetOperationHandler<T> _handler;

        /// <summary>
        /// Assigns the object which will handle the requests to start and complete FleetOperations
        /// </summary>
        /// <param name="handler"></param>
        public static void AssignHandler(IFleetOperationHandler<T> handler) {
            _handler = handler;
        }

        /// <summary>
        /// Calls the method to process the fleet operation start
        /// </summary>
        /// <param name="mover"></param>
        public static void Start(T mover) {
            // Handler exceptions are logged and swallowed, so a failing handler never reaches the
            // mover's caller. With no handler assigned the call does nothing.
            try {
                if (_handler != null) {
                    _handler.Start(mover);
                }
            } catch (Exception e) {
                DebugLogger.Log("An exception occurred while starting " + typeof(T).Name + ": " + e);
            }
        }

        /// <summary>
        /// Calls the method to process the fleet operation completion
        /// </summary>
        /// <param name="mover"></param>
        public static void Complete(T mover) {
            try {
                if (_handler != null) {
                    _handler.Complete(mover);
                }
            } catch (Exception e) {
                DebugLogger.Log("An exception occurred while completing " + typeof(T).Name + ": " + e);
            }
        }
    }

}
