/*
 * Keeps a preview arrow that follows the pointer. ShowGhostArrow creates it from a start hex,
 * Update retargets it every frame while it exists, and RemoveGhostArrow destroys it. Destination
 * requires an existing arrow.
 */
using Starborne.Client.Handlers;
using Starborne.Commons.Events;
using Prosper;
using Prosper.Board;
using UnityCode;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Handlers
{
    public class GhostMovementHandler : MonoBehaviour
    {
        private SimpleMovement _ghostArrow;
        private MovementType _moveType;

        public bool IsGhosting { get { return _ghostArrow != null; } }

        public HexIndex Destination { get { return _ghostArrow.Movement.To; } }

        protected void Update()
        {

            if (IsGhosting)
            {

               UpdateGhostArrowDestination(BoardRaycaster.PointerHexIndex);
            }
        }

        private void UpdateGhostArrowDestination(HexIndex to)
        {
            // Only SimpleMover targets can be changed. With any other mover, the arrow keeps its
            // old target and a message is logged.
            var simpleMover = _ghostArrow.Movement.Mover as Starborne.Commons.Events.Movers.SimpleMover;
            if (simpleMover != null)
            {
                simpleMover.Destination = to;

                _ghostArrow.UpdateTargetVisuals();
            }
            else
            {
                Debug.Log("Mover is null");
            }
        }

    

        public void ShowGhostArrow(MovementType operationType, HexIndex fromPosition)
        {
            _moveType = operationType;

            if (_ghostArrow != null)
            {
                RemoveGhostArrow();

            }

            _ghostArrow = SimpleMovementRenderer.Instance.CreateGhostArrow(fromPosition, BoardRaycaster.PointerHexIndex);
        }

        public void RemoveGhostArrow()
        {

            if (_ghostArrow != null)
            {
                Destroy(_ghostArrow.gameObject);
                // The field is cleared so that IsGhosting turns false and Update stops
                // retargeting.
                _ghostArrow = null;
            }
        }
    }
}
