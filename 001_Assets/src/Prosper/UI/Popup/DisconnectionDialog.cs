// ReSharper disable once CheckNamespace
using Assets.Code.GameStateManagement;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

namespace Prosper.UI.Popup
{
    public class DisconnectionDialog : ViewElementFade
    {
        private GenericLoading _loadingDialog;
        private bool _isReconnecting;

        /// <summary>
        /// Listens to peer state only while enabled, so a hidden dialog does not react to
        /// disconnections.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();
            NetworkRelay.PeerStateChanged += OnPeerStateChanged;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            NetworkRelay.PeerStateChanged -= OnPeerStateChanged;
        }

        /// <summary>
        /// A disconnect during a reconnect attempt counts as a failed reconnect: the pending
        /// listener and flag are cleared, the loading panel is dismissed and an info box is shown
        /// whose button toggles this dialog. Any other disconnect just toggles the dialog.
        /// </summary>
        private void OnPeerStateChanged(PeerStateValue status)
        {
            if (status == PeerStateValue.Disconnected)
            {
                if (_isReconnecting)
                {
                    NetworkRelay.Instance.Operations.RemoveListener<Starborne.Shared.Commons.Responses.Operations.EnterGameResponse>(OnEnterGame);
                    _isReconnecting = false;
                    UI_PanelManager.Instance.Dismiss<GenericLoading>(); 
                    GenericInfo info = UI_PanelManager.Instance.Show<GenericInfo>();
                    info.Setup("login_reconnect_failed".Loc(),
                        UI_PanelManager.Instance.ToggleDisconnectionDialog);
                }
                else
                {
                    UI_PanelManager.Instance.ToggleDisconnectionDialog();
                }
            }
        }

        /// <summary>
        /// A one-shot listener that removes itself first. Ok moves on to joining the game; every
        /// other code disconnects and shows a message whose button leaves the game.
        /// </summary>
        void OnEnterGame(Starborne.Shared.Commons.Responses.Operations.EnterGameResponse response)
        {
            NetworkRelay.Instance.Operations.RemoveListener<Starborne.Shared.Commons.Responses.Operations.EnterGameResponse>(OnEnterGame);
            _isReconnecting = false;

            if (response.ResponseCode == ResponseCode.Ok)
            {
                NetworkRelay.Instance.Operations.AddListener(OperationCode.JoinGame, OnJoinGame);
                NetworkRelay.SendOperation(OperationCode.JoinGame);
            }
            else if (response.ResponseCode == ResponseCode.OlderVersion)
            {
                NetworkRelay.Instance.DisconnectPeer();
                UI_PanelManager.Instance.Show<GenericInfo>().Setup("login_client_is_outdated".Loc() + "\n\n" + "login_quit_and_run_patcher".Loc(), Exit);
            }
            else if (response.ResponseCode == ResponseCode.AccountNeedsReset)
            {
                NetworkRelay.Instance.DisconnectPeer();
                UI_PanelManager.Instance.Show<GenericInfo>().Setup($"All of your Stations have been destroyed. Press OK to quit, then login again to start fresh", Exit);
            }
            else
            {
                NetworkRelay.Instance.DisconnectPeer();
                UI_PanelManager.Instance.Show<GenericInfo>().Setup(response.DebugMessage, Exit);
            }
        }

        /// <summary>
        /// Only Ok closes this dialog and moves the game to Joining; other codes leave the dialog
        /// as it is.
        /// </summary>
        void OnJoinGame(OperationResponse response)
        {
            NetworkRelay.RemoveListener(OperationCode.JoinGame, OnJoinGame);

            if (response.ReturnCode == (int) ResponseCode.Ok)
            {
                UI_PanelManager.Instance.ToggleDisconnectionDialog();
                UI_PanelManager.Instance.DismissMaskDialogState(true);
                GameStateManager.Instance.SetState(GameState.Joining);
            }
        }

        public void Exit()
        {
            GameStateManager.Instance.LeaveGame();
        }

        /// <summary>
        /// The listener and flag are set before the connection starts, so both the reply and a
        /// disconnection during the attempt are handled.
        /// </summary>
        public void Reconnect()
        {
            NetworkRelay.Instance.Operations.AddListener<Starborne.Shared.Commons.Responses.Operations.EnterGameResponse>(OnEnterGame);
            _isReconnecting = true;
            
            _loadingDialog = UI_PanelManager.Instance.Show<GenericLoading>();
            _loadingDialog.Setup("Reconnecting...", "Loading Complete", 0, "Loading Error !", 0, null);


            NetworkRelay.Instance.StartConnectionProcess(null, Starborne.WebCore.Common.ResponseModels.RoleType.player);
        }
    }
}
