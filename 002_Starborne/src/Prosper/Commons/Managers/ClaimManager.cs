using Prosper.Commons.Entities;
using Prosper.Commons.Entities.Claims;
using System.Collections.Generic;

namespace Prosper.Commons.Managers {

    public sealed class ClaimManager {

        /// <summary>
        /// There is one static handler for the whole process. Every call below except Shutdown
        /// throws NullReferenceException while none is assigned.
        /// </summary>
        private static Handlers.AClaimHandler _handler;

        public static void AssignHandler(Handlers.AClaimHandler handler) {
            ClaimManager._handler = handler;
        }

        public static void ReleaseHandler(Handlers.AClaimHandler handler) {
            // Release only clears the handler if it is still the registered one, so a stale owner
            // cannot remove its replacement.
            if (ClaimManager._handler == handler)
                AssignHandler(null);
        }

        /// <summary>
        /// Gets all of the current claim providers in the game, which can be 
        /// planets, mining outposts (deposit), star systems, starmissions, etc.
        /// </summary>
        /// <returns>All of the claims within the game.</returns>
        public static IEnumerable<ClaimProvider> AllProviders() {
            return _handler.AllProviders();
        }

        /// <summary>
        /// Gets the  <see cref="ClaimInfo"/> at the given position
        /// </summary>
        /// <param name="position"></param>
        public static ClaimInfo At(HexIndex position) {
            return _handler.At(position);
        }

        /// <summary>
        /// Gets the Player ownership of each cell, where the ClaimStrength is above a certain lower bound.
        /// </summary>
        /// <param name="playerId">a player id</param>
        public static IEnumerable<HexIndex> HexesControlledBy(short playerId) {
            return HexesControlledBy(EmpireManager.RuledByID(playerId));
        }


        /// <summary>
        /// Gets the Player ownership of each cell, where the ClaimStrength is above a certain lower bound.
        /// </summary>
        /// <param name="empire">an empire</param>
        public static IEnumerable<HexIndex> HexesControlledBy(Prosper.Entities.Empires.Empire empire) { 
            return _handler.HexesControlledBy(empire);
        }
        

        /// <summary>
        /// Shutdown leaves the handler assigned.
        /// </summary>
        public static void Shutdown() {
            if (_handler != null) {
                _handler.Shutdown();
            }
        }

    }
}
