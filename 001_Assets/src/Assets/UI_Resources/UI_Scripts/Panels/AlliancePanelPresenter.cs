/*
 * Drives the alliance panel. It picks a view state by comparing the alliance being shown with the
 * local player's own alliance, then sets up the sub-panel whose toggle is active. OnEnable
 * subscribes to network responses for alliance updates, invites and invite answers, and to
 * AllianceHandler events for disbanding, joins and leaves; OnDisable unsubscribes them. Most of
 * these handlers end by calling Setup again, so the panel follows membership changes. _allianceId
 * is the shared state: Setup and GoBack write it before the view state and sub-panel read it.
 */
using System.Linq;
using Assets.Code.Components.Interface.Controls;
using Prosper;
using Prosper.ClientObjects.Alliances;
using Prosper.Entities.Alliances;
using Starborne.Client.Handlers;
using Starborne.Commons.Entities;
using Starborne.Commons.Networking;
using UnityEngine;
using UnityEngine.UI;
using OperationResponse = ExitGames.Client.Photon.OperationResponse;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AlliancePanelPresenter : Presenter<AlliancePanel>
    {
        /// <summary>
        /// Id of the alliance currently displayed. The value -1 means no alliance, which
        /// UpdateViewState treats as the not-in-alliance state.
        /// </summary>
        private int _allianceId;

        /// <summary>
        /// Searches the scene with FindObjectOfType on every access instead of caching the result,
        /// so it returns null when no presenter is found.
        /// </summary>
        public static AlliancePanelPresenter Instance { get { return FindObjectOfType<AlliancePanelPresenter>(); } }

        private void OnEnable()
        {
            NetworkRelay.AddListener(OperationCode.UpdateAlliance, OnCreateAlliance);
            NetworkRelay.AddListener(OperationCode.GetAllianceInvites, OnInvitesReceived);
            NetworkRelay.AddListener(OperationCode.AllianceInviteResponse, OnInviteDecision);

            AllianceHandler.AlliancesDisbanded += OnAlliancesDisbanded;
            AllianceHandler.AllianceMemberLeft += OnAllianceMemberLeft;
            AllianceHandler.AllianceMemberJoined += OnAllianceMemberJoined;
        }

        private void OnDisable()
        {
            NetworkRelay.RemoveListener(OperationCode.UpdateAlliance, OnCreateAlliance);
            NetworkRelay.RemoveListener(OperationCode.LeaveAlliance, OnLeaveAlliance);
            NetworkRelay.RemoveListener(OperationCode.GetAllianceInvites, OnInvitesReceived);
            NetworkRelay.RemoveListener(OperationCode.AllianceInviteResponse, OnInviteDecision);

            AllianceHandler.AlliancesDisbanded -= OnAlliancesDisbanded;
            AllianceHandler.AllianceMemberLeft -= OnAllianceMemberLeft;
            AllianceHandler.AllianceMemberJoined -= OnAllianceMemberJoined;
        }

        public void Setup()
        {
            Setup(Player.Me.Alliance());
        }

        public void GoBack()
        {
            // Restores the alliance id, view state and selected sub-panel toggle from the previous
            // history entry, keeping _allianceId in step with what the view shows.
            var item = View.GetPreviousViewStateHistoryItem();
            _allianceId = item.AllianceId;
            View.SetViewState(item.ViewState.StateType, _allianceId, false);
            View.SelectToggleForViewState(item.ViewState, item.ActiveSubPanel);
        }

        public void Setup(int allianceId)
        {
            // With every toggle switched off before the state change, the sub-panel that
            // OnPanelToggle sets up is whichever toggle the new view state leaves active, if any.
            View.ToggleGroup.SetAllTogglesOff();

            _allianceId = allianceId;

            UpdateViewState();

            OnPanelToggle(true);
        }

        public void Setup(Alliance alliance)
        {
            // A null alliance maps to -1, the id UpdateViewState treats as not being in an
            // alliance.
            Setup(alliance != null ? alliance.Id : -1);
        }

        private void UpdateViewState()
        {
            var playerAlliance = Player.Me.Alliance();
            var allianceMemberAllianceId = playerAlliance == null ? -1 : (int)Player.Me.Alliance().Id;

            // Example: viewing 7 while in alliance 3 gives InAllianceViewingAllianceProfile.
            // Viewing 7 while in no alliance (-1) gives ViewingAllianceProfile. Viewing 3 while in
            // 3 gives ViewingOwnAlliance. Any negative id gives NotInAlliance.
            if (_allianceId < 0)
                View.SetViewState(AllianceViewStateType.NotInAlliance, _allianceId);
            else if (_allianceId != allianceMemberAllianceId)
                View.SetViewState(
                    playerAlliance == null
                        ? AllianceViewStateType.ViewingAllianceProfile
                        : AllianceViewStateType.InAllianceViewingAllianceProfile,
                    _allianceId);
            else
                View.SetViewState(AllianceViewStateType.ViewingOwnAlliance, _allianceId);
        }

        public void OnPanelToggle(bool isOn)
        {
            // Only a toggle being switched on does any work; the off event from the previously
            // active toggle is ignored.
            if (!isOn)
                return;

            if (View.ToggleGroup.ActiveToggles().Any())
            {
                var toggle = View.ToggleGroup.ActiveToggles().FirstOrDefault();
                // The cast requires every toggle in the group to be an AlliancePageToggle. The
                // sub-panel for its PageType is displayed and, if one is returned, set up for the
                // current alliance.
                var activeSubPanel = View.DisplayAndReturnSubPanel((toggle as AlliancePageToggle).PageType);
                if (activeSubPanel != null)
                    activeSubPanel.Setup(_allianceId);
            }
        }

        private void OnCreateAlliance(OperationResponse response)
        {
            switch (response.ReturnCode)
            {
                // Return code 0 rebuilds the panel around the local player's current alliance. Any
                // other code shows the server's debug message in a dialog.
                case 0:
                    Setup(Player.Me.Alliance());
                    break;
                default:
                    SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog()
                                                           .Setup(response.DebugMessage, "OK", string.Empty, null, null, true, false);
                    break;
            }
        }

        private void OnInviteDecision(OperationResponse response)
        {
            // The Success parameter is unboxed directly, so the response has to carry it. Only a
            // successful answer toggles the alliance panel through the panel manager.
            var success = (bool)response.Parameters.Get(ParameterCode.Success);

            if (success)
                SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleAlliancePanel(null);
        }

        private void OnInvitesReceived(OperationResponse response)
        {
            switch (response.ReturnCode)
            {
                case 0:
                    var alliances = (AllianceInvitePacket)response.Parameters[(byte)ParameterCode.AllianceList];

                    foreach (var invite in alliances.Invites)
                    {
                    }

                    break;
                default:
                    break;
            }
        }

        public void OnLeaveAlliance(OperationResponse response)
        {
            // Rebuilds around the player's current alliance, which becomes -1 if they no longer
            // have one.
            if (response.ReturnCode == 0)
            {
                Setup(Player.Me.Alliance());
            }
        }

        private void OnInvitationAdded(AllianceInvitation invitation)
        {
        }

        private void OnInvitationRemoved(AllianceInvitation invitation)
        {
        }

        private void OnAllianceAdded(Alliance alliance)
        {
            if (alliance == PlayerManager.Me.Alliance())
            {
            }
        }

        private void OnAlliancesDisbanded(Alliance[] alliances)
        {
            // Disband events are ignored while the panel is not toggled on.
            if (!View.ToggledOn)
                return;

            foreach (var alliance in alliances)
            {
                // Only the disbanding of the alliance currently displayed matters. If it is the
                // player's own, the panel falls back to the not-in-alliance state. If it is
                // another alliance's profile, a dialog announces it, and its OK button dismisses
                // the current exclusive panel.
                if (alliance.Id == _allianceId)
                {
                    if (View.ViewState == AllianceViewStateType.ViewingOwnAlliance)
                    {
                        Setup((Alliance)null);
                    }
                    else
                    {
                        SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog()
                            .Setup(string.Format("{0} has been disbanded.", alliance.Name), "OK", string.Empty,
                                SingletonMonoBehaviour<UI_PanelManager>.Instance.DismissCurrentExclusive, null);
                    }
                }
            }
        }

        private void OnAllianceMemberJoined(Alliance alliance, Prosper.Player player)
        {
            // Only the local player's own join rebuilds the panel, now centred on the alliance
            // they joined.
            if (player.Id == Prosper.Player.Me.Id)
            {
                Setup(alliance);
            }
        }

        private void OnAllianceMemberLeft(Alliance alliance, Prosper.Player player)
        {
            // Only the local player's own departure resets the panel, to the not-in-alliance
            // state.
            if (player.Id == Prosper.Player.Me.Id)
            {
                Setup((Alliance)null);
            }
        }

        private void OnPermissionsChanged(ExitGames.Client.Photon.EventData data)
        {
        }
    }
}
