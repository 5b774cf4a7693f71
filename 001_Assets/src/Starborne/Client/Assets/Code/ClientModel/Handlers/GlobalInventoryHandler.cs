/*
 * Tracks how many commander packs the player has available and runs the flow for claiming one. The
 * pack count comes from WebCoreService: UpdatePacksAvailable asks for it, and the answer arrives
 * later through AvailablePacksReceived, which stores PacksAvailable and raises
 * PacksAvailableUpdated. Server events and responses only trigger that refresh. A claim goes from
 * a confirm dialog to StartPackClaimProcess, which opens a loading dialog and sends
 * RequestPackPurchase, and then to OnRequestPlatSpendingResponse, which completes or fails that
 * dialog and shows the result. Initialize and Clear subscribe and unsubscribe the same five
 * handlers, so they must be paired.
 */
using System;
using ExitGames.Client.Photon;
using Prosper;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Commons.Entities.GlobalInventory;
using Starborne.Commons.Networking;
using Starborne.Commons.Managers.Handlers;
using Starborne.Shared.WebCore.ResponseModels;
using UnityEngine;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory;

namespace Starborne.Client.Assets.Code.ClientModel.Handlers
{
    public class GlobalInventoryHandler : IService
    {
        // Singleton, Do not make a constructor!
        public static GlobalInventoryHandler Instance
        {
            get { return ClientServices.Get<GlobalInventoryHandler>(); }
        }

        public static event Action<int> PacksAvailableUpdated;

        /// <summary>
        /// Stays zero until the first successful packs response, since only
        /// OnAvailablePacksReceived sets it.
        /// </summary>
        public int PacksAvailable { get; private set; }
        /// <summary>
        /// Filled by the GetCommanderPackUsed response. The claim dialogs read its pack name, so
        /// RequestCommanderPackUsed must have been answered before a claim starts.
        /// </summary>
        public CommanderPackViewModel CommanderPackUsed;
        /// <summary>
        /// Set by StartPackClaimProcess and read by the purchase response handler, so a purchase
        /// response must follow a started claim.
        /// </summary>
        private GenericLoading _loadingDialog;

        /// <summary>
        /// Each message is logged as its own entry, in order.
        /// </summary>
        public void Log(params string[] messages)
        {
            foreach (string message in messages)
            {
                DebugLogger.Log(message);
            }
        }

        public void Initialize()
        {
            WebCoreService.AvailablePacksReceived += OnAvailablePacksReceived;
            NetworkRelay.AddListener(OperationCode.GetCommanderPackUsed, OnGetComanderPacksResponse);
            NetworkRelay.AddListener(OperationCode.RequestPackPurchase, OnRequestPlatSpendingResponse);
            NetworkRelay.AddListener(OperationCode.GetPendingOfferTransactions, OnAddPlatResponse);
            NetworkRelay.AddListener(EventCode.PacksUpdated, OnPacksUpdated);
        }

        public void Clear()
        {
            WebCoreService.AvailablePacksReceived -= OnAvailablePacksReceived;
            NetworkRelay.RemoveListener(OperationCode.GetCommanderPackUsed, OnGetComanderPacksResponse);
            NetworkRelay.RemoveListener(OperationCode.RequestPackPurchase, OnRequestPlatSpendingResponse);
            NetworkRelay.RemoveListener(OperationCode.GetPendingOfferTransactions, OnAddPlatResponse);
            NetworkRelay.RemoveListener(EventCode.PacksUpdated, OnPacksUpdated);
        }

        public void Shutdown()
        {
            Clear();
        }

        private void OnGetComanderPacksResponse(OperationResponse response)
        {
            // A nonzero return code leaves the previous value in place.
            if (response.ReturnCode == 0)
            {
                CommanderPackUsed = response.Parameters.Get<CommanderPackViewModel>(ParameterCode.CommanderPackUsed);
            }
        }

        private void OnAddPlatResponse(OperationResponse response)
        {
            UpdatePacksAvailable();
        }

        private void OnPacksUpdated(EventData eventdata)
        {
            UpdatePacksAvailable();
        }

        public bool HasPacksAvailable()
        {
            // True for any count of one or more; a count of 0 gives false.
            return PacksAvailable >= 1;
        }

        public void RequestCommanderPackUsed()
        {
            NetworkRelay.SendOperation(OperationCode.GetCommanderPackUsed);
        }

        public void RequestOfferTransaction(int offerId)
        {
            WebCoreService.Instance.CreateOfferTransaction(offerId);
        }

        public void UpdatePacksAvailable()
        {
            // This call is asynchronous: PacksAvailable changes only when OnAvailablePacksReceived
            // runs later.
            WebCoreService.Instance.GetPacksAvailable();
        }

        private void OnAvailablePacksReceived(WebCoreResponse<PacksResponseModel> webCoreResponse)
        {
            // A failed request has no content to read.
            if (!webCoreResponse.IsSuccess)
            {
                return;
            }

            // The length of the returned packs list replaces the old total instead of being added
            // to it. Three packs in the response set PacksAvailable to 3, whatever it held before.
            var packs = webCoreResponse.Content.Packs.Count;

            PacksAvailable = packs;

            if (PacksAvailableUpdated != null)
            {
                PacksAvailableUpdated(packs);
            }
        }


        public void StartStorePackTransaction(GlobalInventoryCommanderPack packToClaim)
        {
            var genericDialog = UI_PanelManager.Instance.Show<GenericDialog>();
            var message = $"Please confirm that you want to claim a {packToClaim.Name}.";

            // The confirm callback starts the claim, and no action is attached to the cancel
            // choice.
            genericDialog.Setup(
                message,
                "Confirm",
                "Cancel",
                () =>
                {
                    StartPackClaimProcess(packToClaim);
                },
                null,
                true,
                true
            );
        }

        public void StartPackClaimProcess(GlobalInventoryCommanderPack bundle)
        {
            var loadingDialog = UI_PanelManager.Instance.ToggleGenericLoadingDialog();

            loadingDialog.Setup(
                    string.Format("Confirming {0} claim...", CommanderPackUsed.CommanderPack.Name),
                    "Loading Complete",
                    0f,
                    "Loading Error !",
                    0f,
                    null);

            // Kept so that the response handler, which runs later on a network callback, can
            // update this same dialog.
            _loadingDialog = loadingDialog;

            // The pack is identified to the server by bundle.Id, sent under GameObjectId.
            NetworkRelay.SendOperation(OperationCode.RequestPackPurchase, new ParameterPair(ParameterCode.GameObjectId, bundle.Id));
        }

        private void OnRequestPlatSpendingResponse(OperationResponse response)
        {
            var message = string.Empty;
            if (response.ReturnCode == 0)
            {
                _loadingDialog.LoadingComplete();

                // Asks for a fresh count after a successful claim; the new value arrives through
                // OnAvailablePacksReceived.
                UpdatePacksAvailable();

                // The success dialog appears only when the panel currently in front has an
                // InventoryPanelPresenter. Otherwise the claim ends with just the loading dialog.
                var inventoryPresenter = UI_PanelManager.Instance.CurrentExclusivePanel.GetComponent<InventoryPanelPresenter>();
                if (inventoryPresenter != null)
                {
                    var dialog = UI_PanelManager.Instance.ToggleGenericDialog();
                    message = string.Format("{0} claim successful!\n\nYou will find your rewards in the Caches section of the inventory window.", CommanderPackUsed.CommanderPack.Name);
                    // "View Caches" switches that presenter to its caches section.
                    dialog.Setup(message, "OK", "View Caches", null, () =>
                    {
                        inventoryPresenter.Setup("caches");
                    }, true, true);
                }
            }
            else
            {
                // The server's debug message is shown both in the loading dialog and in the
                // failure dialog.
                _loadingDialog.LoadingFailed(response.DebugMessage);

                var dialog = UI_PanelManager.Instance.ToggleGenericDialog();
                message = "Purchase Failed!\n\n" + response.DebugMessage;
                dialog.Setup(message, "OK", string.Empty, null, null, true, false);
            }
        }
    }
}
