/*
 * Keeps the client's set of fleet movement events, keyed by integer id, up to date from server
 * messages and answers queries about them. The full-list operation reply and the started response
 * add movements. The canceled and completed responses remove them. The query methods filter GetAll
 * by origin hex, destination hex, owner or movement type, and attacks are incoming assaults or
 * raids. CancelMovement only sends the cancel request. Removing the movement locally is left to
 * the canceled-response handler. Subscribers to the static added and removed events are shared by
 * every instance.
 */
using ExitGames.Client.Photon;
using Prosper;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.Commons.Managers.Events;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Responses;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ParameterCode = Starborne.Commons.Networking.ParameterCode;

namespace Starborne.ClientModel.Handlers {
    public sealed class MovementEventHandler : AClientHandler<MovementEvent, int>, Starborne.Commons.Managers.Events.IMovementEventHandler {
        /// <summary>
        /// Static, so subscribers stay attached regardless of which instance ClientServices
        /// returns.
        /// </summary>
        public static event System.Action<MovementEvent[]> MovementsAdded;
        public static event System.Action<MovementEvent[]> MovementsRemoved;

        public MovementEventHandler() : base() { }
        public static MovementEventHandler Instance => Starborne.Client.Assets.Code.Components.Helpers.ClientServices.Get<MovementEventHandler>();

        //-----------------
        // IMPLEMENTATIONS
        //-----------------

        public void CancelMovement(MovementEvent movement) {
            // Only the movement id is sent; nothing is removed locally here.
            NetworkRelay.SendOperation(OperationCode.MovementCancel, new ParameterPair(ParameterCode.Movement, movement.Id));
        }

        public IEnumerable<MovementEvent> GetMovementEventsAt(HexIndex hex) {
            // Matches a movement arriving at or leaving hex. A movement with the same origin and
            // destination is still returned only once.
            return GetAll().Where(e => e.To == hex || e.From == hex);
        }

        public IEnumerable<MovementEvent> GetMovementEventsFrom(HexIndex hex) {
            return GetAll().Where(e => e.From == hex);
        }
        
        public IEnumerable<MovementEvent> GetMovementEventsOwnedBy(Prosper.Player player) {
            return GetAll().Where(e => e.PlayerId == player.Id);
        }

        public IEnumerable<MovementEvent> GetMovementEventsTo(HexIndex hex) {
            return GetAll().Where(e => e.To == hex);
        }

        public MovementEvent GetMovementEventWithId(int id) {
            return GetById(id);
        }

        public IEnumerable<MovementEvent> GetAllMovements() {
            return GetAll();
        }
        
        public IEnumerable<MovementEvent> GetAttacksOn(HexIndex hex) {
            // Only movements heading to hex count, and only those of type Assault or Raid; a
            // movement leaving hex is never an attack on it.
            return GetMovementEventsTo(hex).Where(movement => movement.Type == MovementType.Assault || movement.Type == MovementType.Raid);
        }

        //------------------------
        // HANDLER CONFIGURATION
        //------------------------

        protected override void OnInitialized() {
            // Operations
            NetworkRelay.AddListener(OperationCode.MovementsGetAll, OnAllMovementsReceived);

            // Responses
            AddListener<MovementsStartedResponse>(OnMovementsStarted);
            AddListener<MovementsCanceledResponse>(OnMovementCanceled);
            AddListener<MovementsCompletedResponse>(OnMovementCompleted);
        }

        protected override void OnCleared() {
            // Operations
            NetworkRelay.RemoveListener(OperationCode.MovementsGetAll, OnAllMovementsReceived);
            
            // Responses
            this.RemoveListener<MovementsStartedResponse>(OnMovementsStarted);
            this.RemoveListener<MovementsCanceledResponse>(OnMovementCanceled);
            this.RemoveListener<MovementsCompletedResponse>(OnMovementCompleted);
        }

        //--------------------------------
        // OPERATION AND RESPONSE METHODS
        //--------------------------------

        private void OnAllMovementsReceived(OperationResponse response) {
            // The array is read under the MovementsGetAll parameter key and validated fully before
            // Add, so a null or partly null array stores nothing.
            var movements = response.Parameters.Get(ParameterCode.MovementsGetAll) as MovementEvent[];
            
            if (movements == null) {
                throw new System.ArgumentException("Can't start Movement(s); Movement array is null");
            }

            if (movements.Any(x => x == null)) {
                throw new System.ArgumentException("Can't start Movement(s); Movement array contains null entries");
            }

            this.Add(movements);            
        }
        
        private void OnMovementsStarted(MovementsStartedResponse data) {
            var movements = data.Movements;
            
            if (movements == null) {
                throw new System.ArgumentException("Can't start Movement(s); movement array is null");
            }
            
            if (movements.Any(x => x == null)) {
                throw new System.ArgumentException("Can't start Movement(s); Movement array contains null entries");
            }
            
            Add(movements);
            
            foreach (var movement in movements) {
                // Only movers that are AFormationMover have units taken out of the selection; this
                // runs after Add has stored the movements.
                if (movement.Mover is AFormationMover mover) {
                    UnitSelectionHandler.RemoveFromSelection(mover.Formation.ToList());
                }
            }
        }

        private void OnMovementCanceled(MovementsCanceledResponse data) {
            // Ids the handler does not hold are dropped, so Remove receives only known ids; if
            // none are left, Remove is not called.
            var cancelledMovements = data.MovementIds.Where(x => GetById(x) != null).ToArray();

            if (cancelledMovements.Any()) {
                Remove(cancelledMovements);
            }
        }

        private void OnMovementCompleted(MovementsCompletedResponse response) {
            var movementIds = response.MovementIds;
            
            // Each id is resolved through MovementEventManager.GetMovementEventWithId before
            // removal, and Remove runs only when the response carries at least one id.
            var cancelledMovements = movementIds.Select(MovementEventManager.GetMovementEventWithId).ToArray();

            if (cancelledMovements.Any()) {
                Remove(cancelledMovements);
            }
        }

        protected override void TriggerItemsAdded(MovementEvent[] items) {
            MovementsAdded?.Invoke(items);
        }

        protected override void TriggerItemsRemoved(MovementEvent[] items) {
            MovementsRemoved?.Invoke(items);
        }

        public bool IsUnderAttack(HexIndex hex) {
            // True as soon as one incoming Assault or Raid targets hex.
            return GetAttacksOn(hex).Any();
        }
    }
}
