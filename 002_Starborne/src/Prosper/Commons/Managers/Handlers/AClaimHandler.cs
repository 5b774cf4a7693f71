using System.Collections.Generic;
using System.Linq;
using Prosper.Commons.Entities;
using Prosper.Commons.Entities.Claims;
using Prosper.Entities.Empires;
using Starborne.Commons.Managers.Handlers;

namespace Prosper.Commons.Managers.Handlers
{
    /// <summary>
    /// Keeps the claim providers of the game, one per origin hex, and the providers covering each
    /// hex; ClaimManager answers its lookups from here. Subclasses feed it through AddClaim and
    /// RemoveClaim and list in HexesDroppedWithPlayerIds the players who dropped their claim on a
    /// hex.
    /// </summary>
    public abstract class AClaimHandler : IService
    {
        private bool _isInitialized;

        protected Dictionary<HexIndex, List<short>> HexesDroppedWithPlayerIds { get; set; }

        protected Dictionary<HexIndex, ClaimProvider> ClaimProviders { get; set; }

        protected Dictionary<HexIndex, List<ClaimProvider>> ClaimsByHexIndex { get; set; }

        protected AClaimHandler()
        {
            HexesDroppedWithPlayerIds = new Dictionary<HexIndex, List<short>>();
            ClaimProviders = new Dictionary<HexIndex, ClaimProvider>();
            ClaimsByHexIndex = new Dictionary<HexIndex, List<ClaimProvider>>();
        }

        #region Lifecycle

        public abstract void Log(params string[] messages);

        /// <summary>
        /// Registers once; a second call before Clear does nothing.
        /// </summary>
        public void Initialize()
        {
            if (_isInitialized)
                return;
            _isInitialized = true;
            RegisterExternalEvents();
        }

        /// <summary>
        /// A handler never initialized has nothing to unregister.
        /// </summary>
        public void Clear()
        {
            if (!_isInitialized)
                return;
            UnregisterExternalEvents();
            _isInitialized = false;
        }

        public void Shutdown()
        {
            Clear();
        }

        protected virtual void RegisterExternalEvents()
        {
        }

        protected virtual void UnregisterExternalEvents()
        {
        }

        #endregion

        #region Lookups

        public IEnumerable<ClaimProvider> AllProviders()
        {
            return ClaimProviders.Values;
        }

        public virtual IEnumerable<ClaimProvider> ClaimsAt(HexIndex position)
        {
            List<ClaimProvider> claims;
            return ClaimsByHexIndex.TryGetValue(position, out claims) ? claims : Enumerable.Empty<ClaimProvider>();
        }

        public ClaimInfo At(HexIndex position)
        {
            List<short> droppers;
            if (!HexesDroppedWithPlayerIds.TryGetValue(position, out droppers))
                droppers = new List<short>();
            return new ClaimInfo(position, ClaimsAt(position).ToList(), droppers);
        }

        /// <summary>
        /// The claimed hexes whose owner is the empire's ruler.
        /// </summary>
        public IEnumerable<HexIndex> HexesControlledBy(Empire empire)
        {
            var rulerId = empire.RulerID;
            return ClaimsByHexIndex.Keys.Where(position => At(position).OwnerId() == rulerId).ToList();
        }

        protected ClaimProvider GetExistingClaimFor(HexIndex origin)
        {
            ClaimProvider claim;
            return ClaimProviders.TryGetValue(origin, out claim) ? claim : null;
        }

        #endregion

        #region Claim Updates

        /// <summary>
        /// A provider at an origin that already has one replaces it.
        /// </summary>
        protected void AddClaim(ClaimProvider claim)
        {
            var existing = GetExistingClaimFor(claim.Origin);
            if (existing != null)
                RemoveClaim(existing);

            ClaimProviders[claim.Origin] = claim;
            foreach (var position in claim.HexesAffected)
            {
                List<ClaimProvider> claims;
                if (!ClaimsByHexIndex.TryGetValue(position, out claims))
                {
                    claims = new List<ClaimProvider>();
                    ClaimsByHexIndex.Add(position, claims);
                }
                claims.Add(claim);
            }
        }

        /// <summary>
        /// Removes the provider held at the claim's origin, which may be another instance with the
        /// same origin; null or an unknown origin changes nothing.
        /// </summary>
        protected void RemoveClaim(ClaimProvider claim)
        {
            if (claim == null)
                return;
            var existing = GetExistingClaimFor(claim.Origin);
            if (existing == null)
                return;

            ClaimProviders.Remove(existing.Origin);
            foreach (var position in existing.HexesAffected)
            {
                List<ClaimProvider> claims;
                if (!ClaimsByHexIndex.TryGetValue(position, out claims))
                    continue;
                claims.Remove(existing);
                if (claims.Count == 0)
                    ClaimsByHexIndex.Remove(position);
            }
        }

        #endregion
    }
}
