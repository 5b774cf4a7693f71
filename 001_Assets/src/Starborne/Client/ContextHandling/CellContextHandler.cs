/*
 * Fills a cell's context menu and registers itself in Awake as a Cell context handler. It adds
 * unit actions, a view of the cell's game event, nested contexts for the structure and station, an
 * Owner submenu, a claim drop or reclaim entry, and a chat link for the cell's coordinates. The
 * claim entry uses the same ClaimManager checks twice: once to decide the label when the menu is
 * built, and again when the entry is chosen.
 */
using Prosper;
using Prosper.Board;
using Prosper.GamePieces;
using Prosper.GamePieces.Structures;
using Prosper.UI;
using UnityEngine;
using Prosper.Entities.Stations;
using Starborne.Client.Handlers;
using Prosper.Commons.Managers;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;

namespace Starborne.Client.ContextHandling {
    public class CellContextHandler : MonoBehaviour, IContextHandler<Cell>
    {
        void Awake()
        {
            ContextManager.RegisterHandler<Cell>(this);
        }

        public void UpdateContext(Cell _cell, ContextObject context)
        {
            UnitSelectionHelper.RelevantActions(_cell, context);

            // show relevant event for owner
            if (_cell.HasGameEvent)
            {
                // The label uses the event that applies to the local player, localized.
                context.Add("View " + _cell.EventFor(Player.Me).LocalizeId.Loc(false), () =>
                {                    
                    SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleEventWindow(_cell);
                });
            }

            if (_cell.HasStructure)
            {
                // Hands the structure to whichever handler ContextManager has registered for its
                // type.
                ContextManager.UpdateContext(_cell.Structure, context);
            }

            if (_cell.HasStation)
            {
                ContextHelper.GetContext(_cell.Station, context);
            }

            if (_cell.HasOwner) {
                var whose = new ContextObject() {
                    Name = "Owner"
                };

                whose.Add("See Owner", () => {
                    SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleProfileDialog(_cell.Owner.Id);
                });

                // The alliance entry appears only for a positive AllianceId.
                if (_cell.Owner.Empire.AllianceId > 0) {
                    whose.Add("See Owner's Alliance", () => {
                        SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleAlliancePanel(AllianceHandler.Instance.Get(_cell.Owner.Empire.AllianceId));
                    });
                }

                context.Add(whose);
            }

            var claimToggleName = GetClaimToggleName(_cell);
            if (claimToggleName != null) {
                // A null name from GetClaimToggleName means no claim entry is added.
                context.Add(claimToggleName, ToggleClaim, _cell);
            }

            context.Add($"Link ({_cell.Position.Q},{_cell.Position.R})", () => {
                // Puts the coordinates into the chat input as "[Q,R]"; for hex (3,-2) that is
                // "[3,-2]".
                var chatCommand = $"[{_cell.Position.Q},{_cell.Position.R}]";
                SingletonMonoBehaviour<global::Assets.UI_Resources.UI_Scripts.Panels.ChatPanelPresenter>.Instance.AppendToInputField(chatCommand, true);
            });
        }

        private static void ToggleClaim(Cell cell) {
            var player = PlayerManager.Me;
            var claimInfo = ClaimManager.At(cell.Position);
            // Rechecked at click time; both drop and reclaim send the same ClaimDrop operation
            // with the cell's hex.
            if (claimInfo.IsDroppableBy(player) || claimInfo.IsReclaimableBy(player)) {
                NetworkRelay.SendOperation(Prosper.OperationCode.ClaimDrop, new Starborne.Commons.Networking.ParameterPair(Starborne.Commons.Networking.ParameterCode.Hex, cell.Position));
            }
        }

        /// <summary>
        /// Drop is offered only on cells without a structure and takes precedence over Reclaim,
        /// which ignores structures. For example, a claim strength of 3 gives "Drop Claim -3". A
        /// droppable but not reclaimable claim on a cell with a structure returns null.
        /// </summary>
        private static string GetClaimToggleName(Cell cell) {
            var claimInfo = ClaimManager.At(cell.Position);
            var player = PlayerManager.Me;
            var strengthOfClaim = claimInfo.StrengthOf(player);

            if (!cell.HasStructure && claimInfo.IsDroppableBy(player)) {
                return $"Drop Claim -{strengthOfClaim}";
            } else if (claimInfo.IsReclaimableBy(player)) {
                return "Reclaim";
            }

            return null;
        }
    }
}
