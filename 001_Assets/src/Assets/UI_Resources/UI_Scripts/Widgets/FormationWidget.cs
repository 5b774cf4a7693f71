/*
 * Labels a moving formation on the map. On Show it reads the movement from the parent's
 * SimpleMovement component and sets the operation icon. When the mover is a formation, it also
 * shows a two-digit fleet count, a strength bar and a hover tooltip built by TooltipContent.
 * ToCloseUp hands the parent's movement to the close-up renderer.
 */
using System;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.FleetOperations;
using DG.Tweening;
using Prosper;
using Prosper.Board;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Widgets
{
    public class FormationWidget : ViewElementFade
    {
        public TextMeshProUGUI FleetCount;
        public Image OperationIcon;
        public ProgressBar StrengthBar;

        public HoverTooltip Tooltip;
        public float ToCloseUpDelay;

        private MovementEvent _movement;

        public override void Show(int index = 0)
        {
            base.Show(index);

            // If the parent has no SimpleMovement or its Movement is null, Show returns here and
            // leaves the icon, count and tooltip from any earlier Show untouched.
            var movement = ((Component) Parent).GetComponent<SimpleMovement>();
            if (movement == null || movement.Movement == null)
            {
                return;
            }

            _movement = movement.Movement;
            // Unsubscribing this early also covers the non-formation branch below, which returns
            // without subscribing again.
            Tooltip.Updater -= TooltipContent;

            OperationIcon.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetOperationSprite(_movement.Mover.Type);

            var fleetMover = _movement.Mover as AFormationMover;
            if (fleetMover == null || fleetMover.Formation == null)
            {
                FleetCount.text = string.Empty;
                StrengthBar.gameObject.SetActive(false);
                return;
            }

            var count = fleetMover.Formation.Count;
            // Pads counts below ten with a zero: 3 becomes "03", while 12 stays "12".
            FleetCount.text = (count >= 10 ? string.Empty : "0") + count;

            Tooltip.ToolTipText = TooltipContent();
            // Each Show keeps a single subscription; the updater re-reads TimeLeft so the ETA keeps
            // counting down while hovered.
            Tooltip.Updater += TooltipContent;

            StrengthBar.gameObject.SetActive(true);
            StrengthBar.ValueDisplayType = ProgressBarDisplayType.Empty;

            // The bar compares remaining units to the summed maximum, e.g. fleets with MaxCount 10
            // and 5 holding 9 units in total show 9 of 15.
            var max = (float) fleetMover.Formation.Sum(f => f.MaxCount);
            var current = fleetMover.Formation.TotalUnits;
            StrengthBar.Set(current, max);
        }

        /// <summary>
        /// The unchecked cast requires _movement to hold a formation mover, which Show confirms
        /// before it first calls this.
        /// </summary>
        private string TooltipContent()
        {
            var movement = (AFormationMover) _movement.Mover;

            var result = FleetOperationItem.GetOpTypeDesription(movement.Type);

            result += "<style=\"ternary\">";
            // E.g. 1 day, 2 hours, 5 minutes and 9 seconds left formats as 26:05:09.
            var time = _movement.TimeLeft;
            // TotalHours is fractional and truncated to whole hours before formatting "00", and
            // can exceed 24.
            result += $"\n(ETA: {UI_Manager.Secondary(UI_Manager.Monospace($"{(int) time.TotalHours:00}:{time.Minutes:D2}:{time.Seconds:D2}", 2.5f))})";

            foreach (var fleet in movement.Formation)
            {
                var classType = Reports.FleetTypeName(fleet.Type);
                // Counts of 0 and 1 both read singular.
                var plural = fleet.Count <= 1 ? string.Empty : "s";
                result += $"\n • {fleet.Name} ({UI_Manager.Primary(text: fleet.Count.ToString())} {(classType + plural)})";
            }

            // Return trips show cargo as plain text, outbound trips in the secondary style; the
            // cast drops any fraction of the capacity.
            if (_movement.IsReturnMovement)
            {
                result += $"\nCargo: {(int) movement.Formation.CargoCapacity}";
            }
            else
            {
                result += $"\nCargo: {UI_Manager.Secondary(((int)movement.Formation.CargoCapacity).ToString())}";
            }

            result += "</style>";
            return result;
        }

        public void ToCloseUp()
        {
            // Unlike Show's GetComponent lookup, this cast throws if Parent is not itself a
            // SimpleMovement.
            var movement = (SimpleMovement) Parent;
            CloseUpRenderer.Instance.Display(movement.Movement);
        }
    }
}
