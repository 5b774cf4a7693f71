/*
 * Keeps the client's view of claims on the hex map: claim providers, plus, per hex, the ids of
 * players whose claims there are dropped. Server responses and events feed UpdateClaims, AddClaims
 * and the update handlers. These remove and add providers, then raise ClaimProviderChanged with
 * the hexes that may look different. ClaimsAt hides providers whose owner is recorded as dropped
 * at that hex. UnregisterExternalEvents undoes RegisterExternalEvents and also empties all three
 * maps, so a later registration starts from no state.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper.Commons.ClientObjects.Claims;
using Prosper.Commons.Entities;
using Prosper.Commons.Managers.Handlers;
using Starborne;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses.Claims;

#endregion

namespace Prosper.Client.Handlers
{
    public class ClaimHandler : AClaimHandler
    {
        #region Events
        /// <summary>
        /// Listeners get the hex indexes to refresh. Most paths pass a deferred LINQ query, which
        /// is evaluated when the listener enumerates it.
        /// </summary>
        public static event Action<IEnumerable<HexIndex>> ClaimProviderChanged;
        #endregion
        #region Properties

        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        public static ClaimHandler Instance => ClientServices.Get<ClaimHandler>();
        #endregion
        #region Construction

        public ClaimHandler()
        {
            // Maps a hex to the ids of players whose claim there is dropped. The Contains checks
            // in OnPlayersAdded and OnClaimUpdated keep each list free of repeats.
            HexesDroppedWithPlayerIds = new Dictionary<HexIndex, List<short>>();

            ClaimProviders = new Dictionary<HexIndex, ClaimProvider>();
            
            ClaimsByHexIndex = new Dictionary<HexIndex, List<ClaimProvider>>();
        }
        #endregion
        #region Logging

        /// <summary>
        /// Each message becomes its own DebugLogger entry, in order. An empty call logs nothing.
        /// </summary>
        public override void Log(params string[] messages)
        {
            foreach (var message in messages)
            {
                DebugLogger.Log(message);
            }
        }
        #endregion
        
        #region Events

        protected override void RegisterExternalEvents()
        {
            base.RegisterExternalEvents();
            
            PlayerHandler.PlayersAdded += OnPlayersAdded;

            //Register claim listener
            AddListener(OperationCode.ALL_PLAYER_CLAIMS, OnAllClaimsReceived);
            AddListener<ClaimProvidersUpdatedResponse>(OnClaimProvidersUpdated);
            AddListener(EventCode.CLAIMS_UPDATED, OnClaimProviderUpdateReceived);
            AddListener<ClaimUpdatedResponse>(OnClaimUpdated);
        }
        protected override void UnregisterExternalEvents()
        {
            base.UnregisterExternalEvents();
            PlayerHandler.PlayersAdded -= OnPlayersAdded;

            RemoveListener(OperationCode.ALL_PLAYER_CLAIMS, OnAllClaimsReceived);
            RemoveListener<ClaimProvidersUpdatedResponse>(OnClaimProvidersUpdated);
            RemoveListener(EventCode.CLAIMS_UPDATED, OnClaimProviderUpdateReceived);
            RemoveListener<ClaimUpdatedResponse>(OnClaimUpdated);

            // The keys are copied with ToList before Clear, so listeners still learn which hexes
            // held claims. Hexes that appear only in the dropped map are not included.
            var indexes = ClaimsByHexIndex.Keys.ToList();
            HexesDroppedWithPlayerIds.Clear();
            ClaimProviders.Clear();
            ClaimsByHexIndex.Clear();
            ClaimProviderChanged?.Invoke(indexes);
        }
        #endregion
        
        /// <summary>
        /// Looked up through NetworkRelay.Instance on every access. Because it is virtual, a
        /// subclass can supply another source.
        /// </summary>
        protected virtual Events Events => NetworkRelay.Instance.Events;
        protected virtual Operations Operations => NetworkRelay.Instance.Operations;
        
        protected void AddListener<TResponse>(Action<TResponse> action)
        {
            Events.AddListener(action);
        }
        
        protected void RemoveListener<TResponse>(Action<TResponse> action)
        {
            Events.RemoveListener(action);
        }
        protected void AddListener(EventCode eventCode, EventListener action)
        {
            Events.AddListener(eventCode, action);
        }
        
        protected void AddListener(OperationCode operationCode, OperationListener action)
        {
            Operations.AddListener(operationCode, action);
        }
        
        protected void RemoveListener(EventCode eventCode, EventListener action)
        {
            Events.RemoveListener(eventCode, action);
        }
        
        protected void RemoveListener(OperationCode operationCode, OperationListener action)
        {
            Operations.RemoveListener(operationCode, action);
        }


        /// <summary>
        /// The filter runs lazily, per provider. Example: base returns providers owned by 3 and 7
        /// at hex H, and the dropped map holds H → [7]; only owner 3's provider is returned.
        /// </summary>
        public override IEnumerable<ClaimProvider> ClaimsAt(HexIndex position)
        {
            return base.ClaimsAt(position).Where( x => !HexesDroppedWithPlayerIds.ContainsKey(position) ||
              !HexesDroppedWithPlayerIds[position].Contains(x.OwnerId)
              );
        }
        
        #region Claim Updates

        private void OnAllClaimsReceived(OperationResponse response)
        {
            // The cast throws InvalidCastException if the parameter holds another type. A null
            // passes the cast, and UpdateClaims then rejects it with ArgumentException.
            var claimsToAdd = (ClaimProvider[]) response.Parameters.Get(ParameterCode.ClaimProvider);
            OnAllClaimsReceived(claimsToAdd);
        }

        public void OnAllClaimsReceived(ClaimProvider[] claimsToAdd)
        {
            // Passing every current provider as the removal set replaces the whole claim state.
            // ToArray fixes that set before any RemoveClaim call runs.
            UpdateClaims(AllProviders().ToArray(), claimsToAdd);
        }

        protected void OnClaimProvidersUpdated(ClaimProvidersUpdatedResponse response)
        {
            var claimsToRemove = response.ClaimProvidersRemoved;
            var claimsToAdd = response.ClaimProvidersAdded;
            UpdateClaims(claimsToRemove, claimsToAdd);
        }

        public void UpdateClaims(ClaimProvider[] claimsToRemove, ClaimProvider[] claimsToAdd)
        {
            // All four checks run before anything is changed, so bad input leaves the state
            // untouched.
            if (claimsToRemove == null)
                throw new ArgumentException("Can't remove ClaimProvider(s); ClaimProvider array is null");
            if (claimsToRemove.Any(claim => claim == null))
                throw new ArgumentException("Can't remove ClaimProvider(s); a ClaimProvider in array is null");
            if (claimsToAdd == null)
                throw new ArgumentException("Can't add ClaimProvider(s); ClaimProvider array is null");
            if (claimsToAdd.Any(claim => claim == null))
                throw new ArgumentException("Can't add ClaimProvider(s); a ClaimProvider in array is null");
            
            // Removals run before additions, so a provider listed in both arrays is added back at
            // the end.
            claimsToRemove.ToList().ForEach(RemoveClaim);
            claimsToAdd.ToList().ForEach(AddClaim);
      
            // Example: a removed provider covers A and B, and an added one covers B and C;
            // listeners get A, B, C.
            var indexesChanged = claimsToRemove.SelectMany(x => x.HexesAffected).Concat(claimsToAdd.SelectMany(x => x.HexesAffected)).Distinct();
            ClaimProviderChanged?.Invoke(indexesChanged);
 
        }
        
        /// <summary>
        /// Same null checks as UpdateClaims, but nothing is removed, and only the added providers'
        /// hexes are reported.
        /// </summary>
        public void AddClaims(ClaimProvider[] claimsToAdd)
        {
            if (claimsToAdd == null)
                throw new ArgumentException("Can't add ClaimProvider(s); ClaimProvider array is null");
            if (claimsToAdd.Any(claim => claim == null))
                throw new ArgumentException("Can't add ClaimProvider(s); a ClaimProvider in array is null");
      
            claimsToAdd.ToList().ForEach(AddClaim);
            

            var indexesChanged = claimsToAdd.SelectMany(x => x.HexesAffected).Distinct();
            ClaimProviderChanged?.Invoke(indexesChanged);
        }
        #endregion
        
        private void OnClaimProviderUpdateReceived(EventData data)
        {
            var claimUpdate = data.Parameters.Get(ParameterCode.ClaimUpdate) as ClaimUpdatePacket;
            // The existing claim is found by the incoming claim's origin. Both the lookup and
            // RemoveClaim are handed whatever comes back.
            var claimToUpdate = GetExistingClaimFor(claimUpdate.Claim.Origin);
            // Like the other update paths, this one tells listeners which hexes changed.
            RemoveClaim(claimToUpdate);
            // An update flagged for destruction only removes; otherwise the new claim takes the
            // old one's place.
            if(!claimUpdate.IsToBeDestroyed)
                AddClaim(claimUpdate.Claim);
            // The old claim may be absent, so ?? stands in an empty set. Example: old covers A, B
            // and new covers B, C → A, B, C.
            var indexesChanged = (claimToUpdate?.HexesAffected ?? Enumerable.Empty<HexIndex>()).Concat(claimUpdate.Claim.HexesAffected).Distinct();
            ClaimProviderChanged?.Invoke(indexesChanged);
        }

        /// <summary>
        /// Merges each player's dropped hexes into the map, creating a list on a hex's first
        /// sighting and skipping ids already present.
        /// </summary>
        public void OnPlayersAdded(params Player[] players)
        {
            foreach (var player in players)
            {
                foreach (var index in player.HexesDropped)
                {
                    if (!HexesDroppedWithPlayerIds.ContainsKey(index))
                        HexesDroppedWithPlayerIds.Add(index, new List<short>());
                    
                    var playerIds = HexesDroppedWithPlayerIds[index];

                    if (!playerIds.Contains(player.Id))
                    {
                        playerIds.Add(player.Id);
                    }
                }
            }



            // Not made distinct: a hex dropped by two added players is reported twice. Hexes
            // already recorded before this call are reported again.
            var indexesChanged = players.SelectMany(p => p.HexesDropped).AsEnumerable();
            ClaimProviderChanged?.Invoke(indexesChanged);
        }
        /// <summary>
        /// IsDropped true records the player as dropped at the hex; false clears that record.
        /// </summary>
        protected void OnClaimUpdated(ClaimUpdatedResponse response)
        {
            var position = response.Position;
            var playerId = response.PlayerId;

            if (response.IsDropped)
            {
                if (!HexesDroppedWithPlayerIds.ContainsKey(position))
                    HexesDroppedWithPlayerIds.Add(position, new List<short>());

                if (!HexesDroppedWithPlayerIds[position].Contains(playerId))
                    HexesDroppedWithPlayerIds[position].Add(playerId);
                
	         // Raised even when the id was already listed, so listeners may refresh a hex whose
	         // result did not change.
	         var indexesChanged = new List<HexIndex>{position};
     	     ClaimProviderChanged?.Invoke(indexesChanged);
            }
            else
            {
                if (HexesDroppedWithPlayerIds.ContainsKey(position))
                {
                    if (HexesDroppedWithPlayerIds[position].Contains(playerId))
                    {
                        HexesDroppedWithPlayerIds[position].Remove(playerId);

                        // Raised only when an id was actually removed.
                        var indexesChanged = new List<HexIndex>{position};
                        ClaimProviderChanged?.Invoke(indexesChanged);
                    }
                    // An emptied list is deleted, so in this path the map holds only hexes with at
                    // least one dropped id.
                    if (HexesDroppedWithPlayerIds[position].Count == 0)
                        HexesDroppedWithPlayerIds.Remove(position);
                }
            }
        }
    }
}
