using System.Collections.Generic;
using System.Linq;
using Assets.Code.GameStateManagement;
using Prosper;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using UnityEngine;

namespace UnityCode
{
    /// <summary>
    /// Shows one arc per fleet movement on the map, from the moment the movement is known until it
    /// completes or is cancelled, and makes the preview arrow of a movement being planned.
    /// </summary>
    public class SimpleMovementRenderer : SingletonMonoBehaviour<SimpleMovementRenderer>
    {
        public SimpleMovement MovementPrefab;
        public SimpleMovement GhostArrowPrefab;

        private readonly Dictionary<int, SimpleMovement> _movements = new Dictionary<int, SimpleMovement>();

        protected void OnEnable()
        {
            MovementEventHandler.MovementsAdded += OnMovementsAdded;
            MovementEventHandler.MovementsRemoved += OnMovementsRemoved;
            GameStateManager.InitComplete += OnInitComplete;
        }

        protected void OnDisable()
        {
            MovementEventHandler.MovementsAdded -= OnMovementsAdded;
            MovementEventHandler.MovementsRemoved -= OnMovementsRemoved;
            GameStateManager.InitComplete -= OnInitComplete;
        }

        /// <summary>
        /// The arc shown for a movement, or null when it has none.
        /// </summary>
        public SimpleMovement GetArc(MovementEvent movement)
        {
            SimpleMovement arc;
            return _movements.TryGetValue(movement.Id, out arc) ? arc : null;
        }

        /// <summary>
        /// An arc from the cell to the pointer for a movement not sent yet; its mover is a
        /// SimpleMover, so the caller can move its destination.
        /// </summary>
        public SimpleMovement CreateGhostArrow(HexIndex from, HexIndex to)
        {
            var mover = new SimpleMover { Position = from, Destination = to, OwnerId = Player.Me.Id };
            return Create(GhostArrowPrefab, new MovementEvent(Player.Me, mover));
        }

        private void OnInitComplete()
        {
            OnMovementsAdded(MovementEventHandler.Instance.GetAllMovements().ToArray());
        }

        private void OnMovementsAdded(MovementEvent[] movements)
        {
            // A movement already shown keeps its arc.
            foreach (var movement in movements.Where(m => !_movements.ContainsKey(m.Id)))
            {
                _movements.Add(movement.Id, Create(MovementPrefab, movement));
            }
        }

        private void OnMovementsRemoved(MovementEvent[] movements)
        {
            // Completed movements may come as null when the handler no longer knew them.
            foreach (var movement in movements.Where(m => m != null))
            {
                SimpleMovement arc;
                if (!_movements.TryGetValue(movement.Id, out arc)) continue;

                _movements.Remove(movement.Id);
                Destroy(arc.gameObject);
            }
        }

        private SimpleMovement Create(SimpleMovement prefab, MovementEvent movement)
        {
            var arc = Instantiate(prefab, transform);
            arc.Movement = movement;
            arc.Init();
            return arc;
        }
    }
}
