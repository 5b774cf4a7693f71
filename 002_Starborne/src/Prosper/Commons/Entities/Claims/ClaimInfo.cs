using Prosper;
using Prosper.Commons.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prosper.Commons.Entities.Claims
{
    /// <summary>
    /// Works out who holds one hex from the claim providers there, leaving out players who dropped
    /// their claim.
    /// </summary>
    public class ClaimInfo
    {
        private HexIndex Position;

        private IEnumerable<ClaimProvider> ClaimProviders;
        private IEnumerable<short> ClaimDroppers;

        public ClaimInfo(HexIndex position, IEnumerable<ClaimProvider> claimProviders, IEnumerable<short> playerIdsDropped)
        {
            Position = position;
            ClaimProviders = claimProviders;
            ClaimDroppers = playerIdsDropped;
        }

        // Get the IDs of all Claimants
        public IEnumerable<short> ClaimantIds()
        {
            // Distinct keeps a player with several providers from being listed twice; droppers are
            // removed after that.
            return ClaimProviders.Select(x => x.OwnerId).Distinct().Where(x => !ClaimDroppers.Contains(x));
        }

        ///Get the IDs of the dominant claimants.
        ///This is useful in cases of conflict.
        public IEnumerable<short> ClaimantIdsDominant()
        {
            // The sequence is lazy, so each Count, Max and Where runs the query again. StrengthOf
            // is then called once per claimant for Max and again for the filter.
            var claimants = ClaimantIds();
            // Max throws on an empty sequence, so the empty case returns the empty claimants
            // instead.
            if (claimants.Count() > 0)
            {
                int topValue = claimants.Max(x => StrengthOf(x));
                return claimants.Where(x => StrengthOf(x) == topValue);
            }
            else
                return claimants;
        }

        // Get all Claimants
        public IEnumerable<Player> Claimants()
        {
            return ClaimantIds().Select(x => PlayerManager.Number(x));
        }

        //Gets the dominant claimants - useful in conflict.
        public IEnumerable<Player> ClaimantsDominant()
        {
            return ClaimantIdsDominant().Select(x => PlayerManager.Number(x));
        }

        // Get the ID of the Owner of the Claim 
        public short OwnerId()
        {
            // A tie for the highest strength means there is no owner, and Player.None is returned.
            var nowner = ClaimantIdsDominant();
            if (nowner.Count() == 1)
            {
                return nowner.SingleOrDefault();
            }
            else
                return Player.None.Id;
        }

        // Get the Owner of the Claim
        public Player Owner()
        {
            return PlayerManager.Number(OwnerId());
        }

        // Get the Claim Strength for a given Claimant ID
        public int StrengthOf(short playerId)
        {
            // A dropped claim counts as zero strength even when that player's providers are still
            // present.
            if (ClaimDroppers.Contains(playerId))
                return 0;

            // Adds up what each of the player's providers gives at this hex; with no providers the
            // sum is 0.
            return ClaimProviders.Where(x => x.OwnerId == playerId).Sum(x => x.ValueAt(Position));
        }

        // Get the Claim Strength for a given Claimant
        public int StrengthOf(Player player)
        {
            return StrengthOf(player.Id);
        }

        // Get the status of the Claim for a given Player
        public ClaimStatus Status(Player playerAsking)
        {
            // With no owner, two or more claimants tied at the top give Conflict; otherwise the
            // result is None.
            if (HasOwner())
            {
                Player claimOwner = Owner();
                if (claimOwner == playerAsking)
                    return ClaimStatus.Me;
                else
                {
                    switch (playerAsking.GetRelationsWith(claimOwner))
                    {
                        case PlayerType.Enemy:
                            return ClaimStatus.AtWar;
                        case PlayerType.Ally:
                            return ClaimStatus.Ally;
                        case PlayerType.Confederate:
                            return ClaimStatus.Confederacy;
                        case PlayerType.Neutral:
                            return ClaimStatus.Neutral;
                        case PlayerType.NonAggressionPact:
                            return ClaimStatus.NAP;
                        default:
                            // A relation value not listed above throws rather than falling back to
                            // some default status.
                            throw new ArgumentException(string.Format("Unknown Player relation: {0}", playerAsking.GetRelationsWith(claimOwner)));
                    }
                }
            }
            else
                if (ClaimantIdsDominant().Count() > 1)
                    return ClaimStatus.Conflict;
                else
                    return ClaimStatus.None;
        }

        // If there are any Claimants
        public bool HasClaimants()
        {
            // True if any provider belongs to a player who has not dropped the claim.
            return ClaimProviders.Any(c => !ClaimDroppers.Contains(c.OwnerId));
        }

        // If the given Player has a claim
        public bool HasClaimant(Player player)
        {
            // Unlike ClaimantIds, droppers are not excluded here, so this is true for a player who
            // has dropped.
            return ClaimProviders.Any(x => x.OwnerId == player.Id);
        }

        // If any Claimants are in conflict
        public bool HasConflict()
        {
           return HasClaimants() && ClaimantIdsDominant().Count() > 1; 
        }

        // If there is an Owner of the Claim
        public bool HasOwner()
        {
            return HasClaimants() && OwnerId() != Player.None.Id;
        }

        // If a Structure can be built by the Owner of this Claim
        public bool HasStructure()
        {
            // The owner needs at least STRUCTURE_CLAIM_VALUE strength on this hex.
            return HasOwner() && !(StrengthOf(Owner()) < ClaimProvider.STRUCTURE_CLAIM_VALUE);
        }

        // If the current Player is able to drop his claim
        public bool IsDroppableBy(Player player)
        {
            // Only a current claimant whose strength is below the structure threshold can drop the
            // claim.
            return ClaimantIds().Contains(player.Id) && StrengthOf(player) < ClaimProvider.STRUCTURE_CLAIM_VALUE;
        }

        // If the current Player is able to reclaim 
        public bool IsReclaimableBy(Player player)
        {
            return ClaimDroppers.Contains(player.Id);
        }
    }
}
