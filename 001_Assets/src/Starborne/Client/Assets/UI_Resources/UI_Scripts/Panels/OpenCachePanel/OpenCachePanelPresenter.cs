/*
 * Connects the cache panel to the server. OpenCache sends a single open request for the cache
 * given to Setup. The response listener, registered only while enabled, starts the scene animation
 * and hands the claimed cards to the view. _isOpen blocks repeat requests, and a non-zero return
 * code clears it so the player can try again. Setup must run before OpenCache, because it stores
 * the cache and resets both the view and the scene.
 */
using Assets.UI_Resources.UI_Scripts.Panels;
using ExitGames.Client.Photon;
using Prosper;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Entities.Caches.Claimed;
using Starborne.Commons.Networking;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.OpenCachePanel
{
    public class OpenCachePanelPresenter : Presenter<OpenCachePanel>
    {
        private ACache _cache;
        private bool _isOpen;

        protected void OnEnable()
        {
            NetworkRelay.AddListener(OperationCode.OpenCache, OnOpenCacheResponse);
        }

        protected void OnDisable()
        {
            NetworkRelay.RemoveListener(OperationCode.OpenCache, OnOpenCacheResponse);    
        }

        public void OpenCache()
        {
            // Ignores presses while a request is in flight or has succeeded.
            if (_isOpen)
                return;
            View.OpenButton.interactable = false;
            NetworkRelay.SendOperation(OperationCode.OpenCache, new ParameterPair(ParameterCode.ACacheId, _cache.Id));
            _isOpen = true;
        }

        public void ClaimCache()
        {
            View.OnClaimCache();
        }

        public void RevealAll()
        {
            View.OnRevealAll();
        }

        public void CheckCardsRevealed()
        {
            View.CheckCardsRevealed();
        }

        public void Setup(ACache cache)
        {
            _isOpen = false;
            _cache = cache;

            View.Reset();
            OpenCacheScene.Instance.Reset();
        }

        private void OnOpenCacheResponse(OperationResponse response)
        {
            // A return code of zero is treated as success.
            if (response.ReturnCode == 0)
            {
                OpenCacheScene.Instance.OpenCache();

                // The claimed cache is read from the response parameters by its code and cast.
                var claimedCache = (ClaimedCache) response.Parameters.Get(ParameterCode.ClaimedCache);
                View.OnOpenCacheResponse(claimedCache);
            }
            else
            {
                _isOpen = false;
            }
        }
    }
}
