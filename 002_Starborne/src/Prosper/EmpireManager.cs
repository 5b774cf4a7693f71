/*
 * Gives static access to empires through one swappable IEmpireHandler: a host calls AssignHandler
 * before use, then lookups by empire id, by ruling Player or by ruler id pass straight to that
 * handler, and Me resolves the current player's empire through PlayerManager.
 */
namespace Prosper {
    using System;

    using Prosper.Entities.Empires;

    public static class EmpireManager {
        #region Static Fields

        private static IEmpireHandler _handler;

        #endregion

        #region Properties

        private static IEmpireHandler Handler {
            get {
                if(_handler == null) {
                    throw new ArgumentException("EmpireManager: No handler assigned");
                }
                
                return _handler;
            }
        }

        #endregion

        #region Public Methods and Operators

        public static void AssignHandler(IEmpireHandler handler) {
            _handler = handler;
        }

        /// <summary>
        /// Clears the handler only when the caller still owns it, so releasing a handler that was
        /// already replaced leaves the newer one in place.
        /// </summary>
        public static void ReleaseHandler(IEmpireHandler handler) {
            if (_handler == handler) {
                EmpireManager.AssignHandler(null);
            }
        }

        #endregion

        #region Methods

        public static Empire Get(int empireId) {
            return _handler.Get(empireId);
        }

        public static Empire RuledBy(Player ruler) {
            return _handler.GetByOwner(ruler);
        }

        public static Empire RuledByID(short rulerID) {
            return _handler.GetByOwner(rulerID);
        }

        #endregion

        public static Empire Me {
            get {
                return EmpireManager.RuledBy(PlayerManager.Me);
            }
        }
    }
}
