/*
 * Drives the server list screen. Setup asks the web service for servers, and a successful reply is
 * sorted by status and rebuilt into rows. Clicking a row sets the selection that the join buttons
 * and the Enter key act on. Joining then runs through NetworkRelay: DoConnect starts the
 * connection and shows a loading dialog, an OK enter-game response sends JoinGame, and a
 * successful JoinGame reply sets up the player and loads the Game scene. Handlers are added in
 * OnEnable and removed in OnDisable, so replies that arrive while the screen is disabled are
 * ignored.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using DG.Tweening;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Entities.Stations;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.Client.Handlers;
using Starborne.WebCore.Common.ResponseModels;
using Starborne.Shared.Commons.Responses.Operations;
using TeamUtility.IO;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels {
    public class ServerListPanelPresenter : Presenter<ServerListPanel> {
        [HideInNormalInspector]
        public ServerModel[] Servers;
        public ServerModel SelectedServer;

        /// <summary>
        /// Rows are stored in the same order as Servers, and Refresh pairs them by index.
        /// </summary>
        readonly List<ServerListItem> _serverListItems = new List<ServerListItem>();

        protected void Update() {
            // Runs before the ToggledOn check, so the game master button's visibility follows the
            // relay's supported roles every frame, even while the view is toggled off.
            ShowOrHideGameMasterJoinButton();

            if (!View.ToggledOn) {
                return;
            }

            if (SelectedServer != null) {
                // Enter only connects when a server is selected, because DoConnect throws
                // otherwise.
                if (InputManager.GetKeyUp(KeyCode.KeypadEnter) || InputManager.GetKeyUp(KeyCode.Return)) {
                    Connect();
                }
            }
        }

        private void ShowOrHideGameMasterJoinButton() {
            var btn = View.JoinGameAsGameMasterButton;
            var rolesSupported = NetworkRelay.Instance.RolesSupported.Contains(RoleType.GAME_MASTER);
            if (rolesSupported) {
                btn.gameObject.SetActive(true);
            } else {
                btn.gameObject.SetActive(false);
            }
        }

        protected void OnEnable() {
            NetworkRelay.Instance.Connected += OnConnected;
            WebCoreService.ServerListReceived += OnGetServersResponse;
            NetworkRelay.Instance.Operations.AddListener<EnterGameResponse>(OnGameEntered);
            NetworkRelay.AddListener(OperationCode.JoinGame, OnGameJoined);
        }

        protected void OnDisable() {
			NetworkRelay.Instance.Connected -= OnConnected;
            WebCoreService.ServerListReceived -= OnGetServersResponse;
            NetworkRelay.Instance.Operations.RemoveListener<EnterGameResponse>(OnGameEntered);
            NetworkRelay.RemoveListener(OperationCode.JoinGame, OnGameJoined);
            // Empties the list and the server array without destroying the row objects; the next
            // SetupListView call clears the container.
            _serverListItems.Clear();
            Servers = null;
        }

        #region Shared Methods
        public void Setup() {
            RefreshServersFromWebApi();
        }

        void SetupListView() {
            View.Clear();
            // The selection is dropped because it refers to an entry of the array being replaced.
            _serverListItems.Clear();
            SelectedServer = null;

            foreach (var server in Servers) {
                var item = View.CreateServerListItem();
                _serverListItems.Add(item);
                // Shows online, joined and maximum players; for example 12, 40 and 100 give
                // "12/40/100".
                item.CountLabel.text = string.Format("{0}/{1}/{2}", server.OnlinePlayerCount, server.JoinedPlayerCount, server.MaxPlayers);
                item.NameLabel.text = server.ServerName;
                // Every row shows the same fixed version string rather than a value from the
                // server model.
                item.VersionLabel.text = "0.4";
                item.StatusLabel.text = server.ServerStatus.ToString();
                // Only servers whose status is Online can be selected.
                item.Available = server.ServerStatus == ServerStatus.Online;

                // The server is copied into a per-iteration local so that each row's lambdas keep
                // their own server.
                ServerModel itemServer = server;
                // A click on an unavailable row keeps any earlier selection but still runs
                // Refresh.
                item.OnSingleClick += () => {
                    if (item.Available) {
                        SelectedServer = itemServer;
                    }
                    Refresh();
                };

                // A double click on an unavailable row with nothing selected yet does not connect.
                item.OnDoubleClick += () => {
                    // A double click on an unavailable row connects to the server that was already
                    // selected, if there is one.
                    if (item.Available) {
                        SelectedServer = itemServer;
                    }
                    if (SelectedServer != null) {
                        Connect();
                    }
                };
            }

            Refresh();
        }

        void Refresh() {
            for (int i = 0; i < _serverListItems.Count; i++) {
                // Compares by reference, so a row counts as selected only when its Servers entry
                // is the same object as SelectedServer.
                _serverListItems[i].Selected = Servers[i] == SelectedServer;
            }
            // Both join buttons can be clicked only while a server is selected; Update separately
            // decides whether the game master button is shown.
            View.JoinGameAsGameMasterButton.interactable = SelectedServer != null;
            View.JoinGameButton.interactable = SelectedServer != null;

            // Expects a ScrollRectHelper on the scroll rect's object, and resets the scrollbars
            // after every selection change and every rebuild.
            View.ServerListScrollRect.GetComponent<ScrollRectHelper>().ResetScrollbarValues();
        }

        public void ConnectAsGameMaster() {
            DoConnect(RoleType.GAME_MASTER);
        }

        public void Connect() {
            DoConnect(RoleType.PLAYER);
        }

        void DoConnect(RoleType roleConnectingAs = RoleType.PLAYER) {
            if (SelectedServer == null) {
                // Fails loudly if called with no selection, instead of starting a connection to
                // nothing.
                throw new System.InvalidOperationException("Attempting to join a server when there is no server selected. This button should be disabled if that is the case.");
            }
            NetworkRelay.Instance.StartConnectionProcess(SelectedServer, roleConnectingAs);
            LoadingDialogHelper.ShowConnecting();
        }

        public void RefreshServersFromWebApi() {
            WebCoreService.Instance.GetServerList();
        }
        #endregion

        void OnGetServersResponse(WebCoreResponse<ServerListResponseModel> response) {
            if (response.IsSuccess) {
                // OrderBy sorts by the enum's underlying value and is stable, so servers with the
                // same status keep the order the web service sent. A failed response leaves the
                // current list as it is.
                Servers = response.Content.Servers.OrderBy(s => s.ServerStatus).ToArray();
                SetupListView();
            }
        }

        void OnConnected() {
            // Called when the relay's Connected event fires, which is after DoConnect has shown
            // the connecting dialog.
            LoadingDialogHelper.ShowEnteringGame();
        }

        public void OnGameEntered(EnterGameResponse response) {
            ResponseCode rc = response.ResponseCode;
            switch (rc) {
                case ResponseCode.OK: {
                        // The reply to this operation arrives in OnGameJoined.
                        NetworkRelay.SendOperation(OperationCode.JoinGame);
                        break;
                    }
                case ResponseCode.CreatePlayer: {
                        var sectorInfo = response.SectorInfo;
                        var assetGrouping = response.GetAssetIdsByGroupId();
                        // Opens player creation for the connected server, using the sector info
                        // and asset IDs grouped from the response.
                        UI_PanelManager.Instance.ToggleCreatePlayerPanel(NetworkRelay.Instance.Server, sectorInfo, assetGrouping);
                        break;
                    }
                case ResponseCode.Outdated: {
                        // Disconnects first and then tells the player to quit and run the patcher,
                        // using localised text.
                        NetworkRelay.Instance.DisconnectPeer();
                        UI_PanelManager.Instance.Show<GenericInfo>().Setup(
                                "login_client_is_outdated".Loc() + "\n\n" +
                                "login_quit_and_run_patcher".Loc(),
                                UI_PanelManager.Instance.DismissCurrentDialog);
                        break;
                    }
                default: {
                        // Any other code shows the server's debug message and disconnects.
                        UI_PanelManager.Instance.Show<GenericInfo>().Setup(response.DebugMessage);
                        NetworkRelay.Instance.DisconnectPeer();
                        break;
                    }
            }

            // Runs after the switch, so the loading dialog is told the outcome for every response
            // code.
            LoadingDialogHelper.OnGameEntered(response);
        }

        void OnGameJoined(OperationResponse response) {
            // In Photon a return code of 0 means success; any other reply is ignored here and the
            // scene does not change.
            if (response.ReturnCode == 0) {
                PlayerHandler.Instance.SetupPlayerWithResponse(response);
                GameStateManager.Instance.ChangeScenes("Game", true);
            }
        }
    }
}
