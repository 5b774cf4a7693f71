/*
 * Keeps several hex-cell painter layers in step with territorial claims, alliance state and the
 * board's sector layout. On enable it subscribes to game-state, admin, claim, alliance and pointer
 * events. Each claim or alliance handler reduces its event to a set of hex positions and passes
 * each one to UpdateCellAt, which reads the claim at that hex and writes a value to every
 * claim-related layer. A full repaint runs when initialisation completes or an admin takes over a
 * player. Start paints sector shading once through a coroutine, and pointer movement drives hover
 * highlights through HighlightClaims.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DravaRix;
using UnityEngine;

namespace Assets.Code.Components.Renderers.CellColor
{
    public class ClaimPainter : SingletonSerializedMonoBehaviour<ClaimPainter>
    {
        /// <summary>
        /// Each painter is a separate layer; UpdateCellAt writes to every one except SectorPainter,
        /// which only PaintSectors writes.
        /// </summary>
        [Separator("References")]   public CellPainter PlayerPainter;
        public CellPainter AlliancePainter;
        public CellPainter PoliticalAlliancePainter;
        public CellPainter TacticalAlliancePainter;
        public CellPainter SectorPainter;
        public CellPainter ConflictPainter;


        /// <summary>
        /// MoveOnBoardPointer.Instance must already exist whenever this component is enabled or
        /// disabled, and every subscription here is removed again in OnDisable.
        /// </summary>
        protected void OnEnable()
        {
            GameStateManagement.GameStateManager.InitComplete += GameStateManager_InitComplete;
            Prosper.AdminHandler.AdminTakesOverPlayer += OnAdminTakesOverPlayer;
            Prosper.Client.Handlers.ClaimHandler.ClaimProviderChanged += OnClaimChanged;
            Starborne.Client.Handlers.AllianceHandler.AlliancesAdded += OnAlliancesChanged;
            Starborne.Client.Handlers.AllianceHandler.AllianceRelationChanged += OnAllianceRelationChanged;
            Starborne.Client.Handlers.AllianceHandler.AllianceMemberJoined += OnAllianceMembershipChanged;
            Starborne.Client.Handlers.AllianceHandler.AllianceMemberLeft += OnAllianceMembershipChanged;
            Starborne.Client.Handlers.AllianceHandler.AlliancesDisbanded += OnAlliancesChanged;
            Starborne.Client.Handlers.AllianceHandler.AllianceColorChanged += OnAllianceColorChanged;
            MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent += HighlightClaims;
        }

        protected void OnDisable()
        {
            GameStateManagement.GameStateManager.InitComplete -= GameStateManager_InitComplete;
            Prosper.AdminHandler.AdminTakesOverPlayer -= OnAdminTakesOverPlayer;
            Prosper.Client.Handlers.ClaimHandler.ClaimProviderChanged -= OnClaimChanged;
            Starborne.Client.Handlers.AllianceHandler.AlliancesAdded -= OnAlliancesChanged;
            Starborne.Client.Handlers.AllianceHandler.AllianceRelationChanged -= OnAllianceRelationChanged;
            Starborne.Client.Handlers.AllianceHandler.AllianceMemberJoined -= OnAllianceMembershipChanged;
            Starborne.Client.Handlers.AllianceHandler.AllianceMemberLeft -= OnAllianceMembershipChanged;
            Starborne.Client.Handlers.AllianceHandler.AlliancesDisbanded -= OnAlliancesChanged;
            Starborne.Client.Handlers.AllianceHandler.AllianceColorChanged -= OnAllianceColorChanged;
            MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent -= HighlightClaims;
        }

        protected void Start()
        {
            StartCoroutine(PaintSectors());
        }

        /// <summary>
        /// In a conflict, every dominant claimant is highlighted and the sub-highlight is cleared.
        /// Otherwise the single owner is highlighted, and if the cell's owner is allied, the
        /// alliance layer highlights the leader id and marks the member with a one-based
        /// sub-highlight.
        /// </summary>
        private void HighlightClaims(Prosper.HexIndex pos)
        {
            var cell = Prosper.Board.Cell.AtOrNear(pos);
            var claim = Prosper.Commons.Managers.ClaimManager.At(pos);
            if (claim.HasConflict())
            {
                var claimantIds = claim.ClaimantIdsDominant();
                PlayerPainter.Highlight(claimantIds.Select(i => (int)i).ToArray());
                AlliancePainter.Highlight(GetHoverIdsForAllianceLayerConflict(claim).ToArray());
                AlliancePainter.SetSubHighlight(0);
            }
            else
            {
                PlayerPainter.Highlight((int)claim.OwnerId());

                var alliance = cell.Owner.Alliance();
                if (alliance != null)
                {
                    AlliancePainter.Highlight(alliance.GetLeader().PlayerId);
                    // Members are sorted by player id, for example ids 7, 3 and 12 become 3, 7,
                    // 12, so owner 7 gives index 1 plus one, which is 2; 0 is kept for no
                    // sub-highlight.
                    var subhighlight = alliance.GetAllMembers().OrderBy(a => a.PlayerId).IndexOf(a => a.PlayerId == claim.OwnerId()) + 1;
                    AlliancePainter.SetSubHighlight(subhighlight);
                }
                else
                {
                    AlliancePainter.Highlight((int)claim.OwnerId());
                    AlliancePainter.SetSubHighlight(0);
                }
            }
        }

        /// <summary>
        /// Alliance-layer cells are keyed by leader id (see UpdateCellAt), so each claimant maps to
        /// its leader id, or to its own id when unallied. Two claimants in one alliance yield the
        /// same leader id twice.
        /// </summary>
        private IEnumerable<int> GetHoverIdsForAllianceLayerConflict(Prosper.Commons.Entities.Claims.ClaimInfo claim)
        {
            foreach (var player in claim.ClaimantsDominant())
                if (player.Alliance() != null)
                    yield return player.Alliance().GetLeader().PlayerId;
                else
                    yield return player.Id;
        }

        private void UpdateCellAt(Prosper.HexIndex position)
        {
            var claim = Prosper.Commons.Managers.ClaimManager.At(position);
            var player = claim.Owner();
            var status = claim.Status(Prosper.PlayerManager.Me);
            
            // The claim status, seen from the local player, is written as an integer value, and
            // the conflict layer gets 1 only for Conflict.
            PlayerPainter.UpdateCellAt(position, player.Id, (int) status); 
            ConflictPainter.UpdateCellAt(position, 0, status == Prosper.Commons.Entities.Claims.ClaimStatus.Conflict?1:0);

            // Unowned cells zero both alliance sublayers, while unallied owners get 2f, which is
            // what the allied branch writes for colour index 0.
            if (player == Prosper.Player.None)
            {
                AlliancePainter.UpdateCellAt(position, player.Id, (int)status);
                TacticalAlliancePainter.UpdateCellAt(position, 0, 0f);
                PoliticalAlliancePainter.UpdateCellAt(position, 0, 0f);
            }
            else if (player.Alliance() == null)
            {
                AlliancePainter.UpdateCellAt(position, player.Id, (int) status);
                TacticalAlliancePainter.UpdateCellAt(position, 0, 2f);
                PoliticalAlliancePainter.UpdateCellAt(position, 0, 2f);
            }
            else
            {
                var alliance = player.Alliance();
                var leader = alliance.GetLeader().PlayerId;
                var iMember = alliance.GetAllMembers().OrderBy(a => a.PlayerId).IndexOf(a => a.PlayerId == player.Id) + 1;
                // Cells are grouped under the leader's id and told apart by the member index,
                // using the same ordering that HighlightClaims uses.
                AlliancePainter.UpdateCellAt(position, (short)leader, (int)status, iMember);

                // The colour comes from the local player's alliance; for example, GetColorOf
                // returning 3 writes 5 on the tactical layer, and an unallied local player always
                // gives 2.
                var colorIndex = Prosper.Player.Me.Alliance() == null ? 0 : Prosper.Player.Me.Alliance().GetColorOf(alliance.Id);
                const float offset = 2f; //allow editor gradient override
                // The political layer uses the alliance id both as the key and as the value.
                PoliticalAlliancePainter.UpdateCellAt(position, (short)alliance.Id, (int)alliance.Id);
                TacticalAlliancePainter.UpdateCellAt(position, (short)alliance.Id, (float)colorIndex + offset);
            }
        }

        [ContextMenu("Force Update All Cells")]
        private void ForceUpdateAll()
        {
            // Only hexes covered by some current claim provider are collected, and Distinct makes
            // sure each one is repainted once.
            var positions = Prosper.Commons.Managers.ClaimManager.AllProviders().SelectMany(x => x.HexesAffected).Distinct().ToList();
            foreach (var position in positions) UpdateCellAt(position);
        }

        private IEnumerator PaintSectors()
        {
            // Need two passes to render overlapping sectors properly since all edge hexes are technically part of two sectors
            // ie. +3 in one direction and possibly -3 in another direction
            
            foreach (var zone in Starborne.Commons.Board.BoardManager.GetZones())
            foreach (var sector in zone.GetSectors())
            {
                // Padding by three hexes per sector lets neighbouring sectors overlap on the first
                // pass; zone ids are offset by one, so zone 0 paints 1.
                foreach (var hex in Starborne.Commons.Board.BoardManager.GetPaddedSectorArea(sector.ID, 3))
                    SectorPainter.UpdateCellAt(hex, (short)(zone.ID+1), zone.ID + 1);
                // Yielding after each sector spreads the work over frames, one sector per frame.
                yield return null;
            }
            
            // Draw actual sectors over them
            foreach (var zone in Starborne.Commons.Board.BoardManager.GetZones())
            foreach (var sector in zone.GetSectors())
            {
                // Overwrites the padded hexes with each hex's real sector zone, so the second pass
                // decides every shared edge hex.
                foreach (var hex in Starborne.Commons.Board.BoardManager.GetSectorArea(sector.ID))
                    SectorPainter.UpdateCellAt(hex, (short)(zone.ID+1), zone.ID + 1);
                yield return null;
            }
        }

        //
        // Event Handlers
        //

        private void OnAdminTakesOverPlayer(Prosper.Player player, Prosper.Entities.Empires.Empire empire)
        {
            // Repaints every claimed hex, because a takeover can change which player counts as the
            // local one.
            ForceUpdateAll();
        }

        private void OnClaimChanged(IEnumerable<Prosper.HexIndex> hexesAffected)
        {
            // Distinct stops a hex listed more than once from being repainted more than once.
            hexesAffected.Distinct().ForEach(new Action<Prosper.HexIndex>(UpdateCellAt));
        }

        private void OnAllianceRelationChanged(Prosper.Entities.Alliances.Alliance alliance, Prosper.Entities.Alliances.Alliance otherAlliance)
        {
            // Repaints only the other alliance's players' claimed hexes. There is no Distinct
            // here, so overlapping provider areas repaint more than once.
            otherAlliance.GetAllPlayers()
                .SelectMany(x => x.Empire.ClaimProviders)
                .SelectMany(x => x.HexesAffected)
                .ToList()
                .ForEach(new Action<Prosper.HexIndex>(UpdateCellAt));
        }

        private void OnAllianceMembershipChanged(Prosper.Entities.Alliances.Alliance alliance, Prosper.Player joinedMember)
        {
            // The changed member is appended so their hexes repaint whether or not the alliance
            // still lists them, and Distinct drops the duplicate when it does.
            alliance.GetAllPlayers().Concat(new[] { joinedMember }).Distinct()
                .SelectMany(x => x.Empire.ClaimProviders)
                .SelectMany(x => x.HexesAffected)
                .ToList()
                .ForEach(new Action<Prosper.HexIndex>(UpdateCellAt));
        }

        private void OnAlliancesChanged(Prosper.Entities.Alliances.Alliance[] alliances)
        {
            // Used for both additions and disbands; repaints every claimed hex of every player in
            // the given alliances.
            alliances.SelectMany(x => x.GetAllPlayers())
                .SelectMany(x => x.Empire.ClaimProviders)
                .SelectMany(x => x.HexesAffected)
                .ToList()
                .ForEach(new Action<Prosper.HexIndex>(UpdateCellAt));
        }

        private void OnAllianceColorChanged(Prosper.Entities.Alliances.Alliance alliance)
        {
            // Distinct applies per player, so a hex shared by two members is repainted once for
            // each of them.
            alliance.GetAllPlayers()
                .SelectMany(x => x.Empire.ClaimProviders.SelectMany(c => c.HexesAffected).Distinct())
                .ForEach(new Action<Prosper.HexIndex>(UpdateCellAt));
        }

        private void GameStateManager_InitComplete()
        {
            // First full repaint, once game state is initialised.
            ForceUpdateAll();
        }
    }
}
