/*
 * Pins the cell's tooltip on while its probes are about to expire, and otherwise shows it only
 * while the cell is hovered. Setup and Update decide when the pin applies, and while pinned, hover
 * and exit are ignored.
 */
using Starborne.Commons.Entities.Detection;
using System;
using System.Linq;
using DG.Tweening;

namespace Assets.Code.Components.Interface
{
    public class HexProbeAnchor : HexAnchor
    {
        private AProbe _probe;
        private bool _isOverridingTimer;

        private bool AboutToExpire => _probe.GetRemainingTime() < TimeSpan.FromHours(1);

        public override void Update()
        {
            if (!_isOverridingTimer && AboutToExpire)
            {
                // Update only ever sets the pin; only Setup can clear it again.
                _isOverridingTimer = true;
                Display();
            }
            base.Update();
        }

        public override void Setup(Prosper.Board.Cell cell)
        {
            _cell = cell;

            // Ordering by remaining time descending picks the longest-lived probe, so the cell
            // counts as expiring only when every probe has under an hour left.
            _probe = cell.Probes.OrderByDescending(p => p.GetRemainingTime()).FirstOrDefault();

            _isOverridingTimer = AboutToExpire;
            if (_isOverridingTimer)
            {
                Display();
            }
            else
            {
                Discard();
            }
        }

        public void OnCellHover()
        {
            if (!_isOverridingTimer)
            {
                Display();
            }
        }

        public void OnCellExit()
        {
            if (!_isOverridingTimer)
            {
                Discard();
            }
        }
    }
}
