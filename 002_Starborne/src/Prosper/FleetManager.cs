namespace Prosper {

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Prosper.Entities.Empires;
    using Prosper.Entities.Stations;

    /// <summary>
    ///   A class for grabbing fleets
    /// </summary>
    public static class FleetManager {
        #region Static Fields

        /// <summary>
        ///   The _handler.
        /// </summary>
        private static IFleetHandler _handler;

        #endregion

        #region Public Properties

        /// <summary>
        ///   Gets Handler.
        /// </summary>
        /// <exception cref="NullReferenceException">
        ///   No handler has been defined
        /// </exception>
        public static IFleetHandler Handler {
            // Throws when no handler is plugged in, so callers see the cause instead of a null
            // result.
            get {
                if(_handler == null) {
                    throw new NullReferenceException("FleetManager: No fleet handler has been assigned!");
                }
                return _handler;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Assigns a fleet handler
        /// </summary>
        /// <param name="fleetHandler"></param>
        public static void AssignHandler(IFleetHandler fleetHandler) { _handler = fleetHandler; }

        /// <summary>
        /// Clears the handler only when the caller is the one currently assigned, so an outgoing
        /// host cannot remove a newer handler.
        /// </summary>
        public static void ReleaseHandler(IFleetHandler handler) {
            if (_handler == handler) {
                FleetManager.AssignHandler(null);
            }
        }

        #endregion

        #region Public Events

        public static event Action<Fleet> FleetUpdated;

        #endregion

        #region Public Methods and Operators


        /// <summary>
        /// Returns a collection of the fleets at a certain position
        /// </summary>
        /// <param name="pos">
        /// The pos.
        /// </param>
        /// <returns>
        /// The fleets at the position.
        /// </returns>
        public static IEnumerable<Fleet> At(HexIndex pos) {
            return Handler.GetFleetsAt(pos);
        }

        public static IEnumerable<Fleet> StationaryAt(HexIndex pos) {
            // Filters lazily, so the moving state is read when the result is enumerated, not when
            // this is called.
            return At(pos).Where(x => !x.IsMoving);
        }

        public static IEnumerable<Fleet> OwnedByAt(Player player, HexIndex pos) {
            return At(pos).Where(x => x.Owner == player);
        }

        public static IEnumerable<Fleet> OwnedBy(Player owner) {
            // Goes through the player's empire stations, not the handler, so it works even with no
            // fleet handler assigned.
            return owner.Fleets;
        }

        public static Fleet WithId(int id) {
            return Handler.WithId(id);
        }

        public static IEnumerable<Fleet> GetFor(Empire empire) {
            return Handler.GetFor(empire);
        }

        public static IEnumerable<Fleet> GetFor(Station station) {
            return Handler.GetFor(station);
        }

        public static void TriggerFleetUpdate(Fleet fleet)
        {
            // Checks for subscribers first; invoking an event with no subscribers would throw.
            if (FleetUpdated != null)
                FleetUpdated(fleet);
        }

        #endregion
    }
}
