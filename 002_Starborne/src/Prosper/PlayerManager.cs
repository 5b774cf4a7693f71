/*
 * Static front for player lookups, which forward to one IPlayerHandler set by AssignHandler; until
 * one is set they throw ArgumentException from the Handler getter. Lookups by id go through
 * Number, which swaps a missing player for Player.None.
 */
namespace Prosper {
    using System;
    using System.Collections.Generic;

    /// <summary>
    ///   Handles getting players
    /// </summary>
    public sealed class PlayerManager {
        #region Static Fields

        /// <summary>
        ///   Handles identities
        /// </summary>
        private static IPlayerHandler _handler;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the underlying player handler
        /// </summary>
        private static IPlayerHandler Handler {
            // Throwing here makes a lookup before AssignHandler fail at once instead of returning
            // null.
            get {
                if(_handler == null) {
                    throw new ArgumentException("PlayerManager: No handler assigned!");
                }
                
                return _handler;
            }
        }

        #endregion

        #region Public Methods and Operators

        public static void AssignHandler(IPlayerHandler handler) {
            _handler = handler;
        }

        /// <summary>
        /// Only the currently assigned handler can be released, so a late release of a replaced
        /// handler leaves the newer one untouched.
        /// </summary>
        public static void ReleaseHandler(IPlayerHandler handler) {
            if (_handler == handler) {
                PlayerManager.AssignHandler(null);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Ignores both players and always reports Neutral.
        /// </summary>
        internal static PlayerType Relation(Player owner, Player me) {
            return PlayerType.Neutral;
        }

        #endregion

        #region Static Properties

        /// <summary>
        /// Gets the current player.
        /// </summary>
        public static Player Me {
            get { return Handler.Me; }
        }

        [Obsolete("Use PlayerManager.GetById(id) instead")]
        public static Player Number(short id) {
            Player p = Handler.Number(id);
            // A missing id yields Player.None rather than null, so callers can compare against
            // None instead of null-checking.
            return p == null ? Player.None : p;
        }

        /// <summary>
        /// Gets a player by numeric id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Player GetById(short id) {
            // Same result as the obsolete Number, which this delegates to.
            return Number(id);
        }
        #endregion
        #region Public Methods and Operators

        /// <summary>
        /// Gets a player by name
        /// </summary>
        /// <param name="playerName">Player's name</param>
        /// <returns></returns>
        public static Player Named(string playerName) {
            return Handler.Named(playerName);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Reads the handler's collection through GetAll on every access.
        /// </summary>
        public static IEnumerable<Player> AllPlayers
        {
            get { return GetAll(); }
        }

        public static IEnumerable<Player> GetAll() {
            return Handler.AllPlayers;
        }
        #endregion
    }
}
