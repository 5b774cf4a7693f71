/*
 * Drives the alliance recruitment screen: an input for inviting players, a list of outstanding
 * invitations and a list of incoming applications. Setup shows either the invite input or an
 * explanatory label, based on permission and whether the alliance is full. It also loads name
 * suggestions, asks the invitation handler to fetch invitations and fills the application list.
 * The invitation list fills only when the server response or an invitation-changed event arrives,
 * and only for players with invite permission. Listeners are attached in OnEnable and detached in
 * OnDisable, which also empties the input.
 */
using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;
using Starborne.Client;
using Assets.UI_Resources.UI_Scripts.Controls;
using ExitGames.Client.Photon;
using Starborne.Client.Handlers;
using Prosper;
using Prosper.Entities.Alliances;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class RecruitmentPanel : AAllianceSubPanel
    {
        #region Fields

        /// <summary>
        ///     A special input field supporting live-filtered, customizable suggestions
        /// </summary>
        public TMP_SuggestionInput SuggestionInput;

        /// <summary>
        /// Filled from the invitation handler after the recruitment-invites response or an
        /// invitation change.
        /// </summary>
        public RecruitmentListView ListView;

        public AllianceApplicationListView ApplicationListView;

        /// <summary>
        /// OnInputFieldValueChanged enables this only for an invitable player name; SendInvite
        /// checks it again before sending.
        /// </summary>
        public Button SendInviteButton;

        public TextMeshProUGUI InvalidPermissionsLabel;
        #endregion

        #region Public and protected methods.

        public override void OnEnable()
        {
            base.OnEnable();
            // Responses to these two operations arrive through the relay keyed by operation code,
            // and OnDisable removes both again.
            NetworkRelay.AddListener(OperationCode.GetRecruitmentInvites, OnGetRecruitmentInvitesResponse);
            NetworkRelay.AddListener(OperationCode.InvitePlayerToAlliance, OnInviteResponse);
            AllianceInvitationHandler.InvitationsAdded += AllianceInvitationHandlerOnInvitationChanged;
            AllianceInvitationHandler.InvitationsRemoved += AllianceInvitationHandlerOnInvitationChanged;
            AllianceHandler.AllianceApplicationReceived += OnApplicationsChanged;
            AllianceHandler.AllianceApplicationRemoved += OnApplicationsChanged;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            NetworkRelay.RemoveListener(OperationCode.GetRecruitmentInvites, OnGetRecruitmentInvitesResponse);
            NetworkRelay.RemoveListener(OperationCode.InvitePlayerToAlliance, OnInviteResponse);
            AllianceInvitationHandler.InvitationsAdded -= AllianceInvitationHandlerOnInvitationChanged;
            AllianceInvitationHandler.InvitationsRemoved -= AllianceInvitationHandlerOnInvitationChanged;
            AllianceHandler.AllianceApplicationReceived -= OnApplicationsChanged;
            AllianceHandler.AllianceApplicationRemoved -= OnApplicationsChanged;
            SuggestionInput.InputField.text = string.Empty;
            SuggestionInput.Clear();
        }

        public override void Setup()
        {
            // A missing invite permission takes precedence over a full alliance when choosing the
            // label text.
            var meHasPermission = Prosper.Player.Me.Alliance().HasPlayerPermission(Prosper.Player.Me,AllianceMemberPermission.InviteToAlliance);

            if (!meHasPermission)
            {
                SuggestionInput.gameObject.SetActive(false);
                InvalidPermissionsLabel.gameObject.SetActive(true);
                InvalidPermissionsLabel.text = Extensions.Loc("alliance_need_invite_privileges", false);
            }
            else if (Prosper.Player.Me.Alliance().IsFull())
            {
                SuggestionInput.gameObject.SetActive(false);
                InvalidPermissionsLabel.gameObject.SetActive(true);
                InvalidPermissionsLabel.text = Extensions.Loc("alliance_full", false);
            }
            else
            {
                SuggestionInput.gameObject.SetActive(true);
                InvalidPermissionsLabel.gameObject.SetActive(false);
            }

            // Suggestions are loaded even when the input is hidden. They are the names of non-NPC
            // players other than the local one whose empire alliance id is below 1, the same test
            // OnInputFieldValueChanged applies.
            SuggestionInput.SetStrings(PlayerHandler.Instance.AllPlayers.Where(p => p.Empire.AllianceId < 1 && !p.IsNpc && p.Id != Prosper.Player.Me.Id).Select(p => p.Name));

            // This only sends the request; the list is filled later in
            // OnGetRecruitmentInvitesResponse.
            AllianceInvitationHandler.Instance.RequestInvitesForAlliance();
            ApplicationListView.Initialize(Prosper.Player.Me.Alliance().GetApplications());
        }

        /// <summary>
        /// The id is ignored, and the local player's own alliance is always used.
        /// </summary>
        public override void Setup(int allianceId)
        {
            Setup();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The button is enabled only for a valid display name that resolves to an existing player
        /// who is not an NPC, is not the local player, and has an empire alliance id below 1.
        /// Typing the local player's own name therefore leaves it disabled.
        /// </summary>
        public void OnInputFieldValueChanged(string value)
        {
            var other = PlayerHandler.Instance.Named(value);
            var correctValue = StringValidationRules.DisplayNameIsValid(value);

            var hasValue = correctValue && other != null && !other.IsNpc && other.Id != Prosper.Player.Me.Id && other.Empire.AllianceId < 1;
            SendInviteButton.interactable = hasValue;
        }

        /// <summary>
        /// The name is resolved again from the input text at click time instead of reusing the
        /// lookup made during validation.
        /// </summary>
        public void SendInvite()
        {
            if (!SendInviteButton.interactable)
                return;
            var other = PlayerHandler.Instance.Named(SuggestionInput.InputField.text);
            if(other != null)
                AllianceInvitationHandler.Instance.SendInvite(Prosper.Player.Me, other);
        }

        private void OnGetRecruitmentInvitesResponse(OperationResponse response)
        {
            // Players without invite permission never get the invitation list, so the response is
            // dropped for them.
            if (!Prosper.Player.Me.Alliance().HasPlayerPermission(Prosper.Player.Me,AllianceMemberPermission.InviteToAlliance))
                return;
            // A return code of 0 counts as success; any other code shows the server's debug
            // message in the generic info dialog.
            if (response.ReturnCode == 0)
            {
                ListView.Initialize(AllianceInvitationHandler.Instance.GetFor(Prosper.Player.Me.Alliance()));
            }
            else
            {
                SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericInfo().Setup("Error:\n" + response.DebugMessage);
            }
        }

        /// <summary>
        /// The event's array is not read; the whole list is rebuilt from the handler for the local
        /// alliance.
        /// </summary>
        private void AllianceInvitationHandlerOnInvitationChanged(AllianceInvitation[] allianceInvitations)
        {
            if (!Prosper.Player.Me.Alliance().HasPlayerPermission(Prosper.Player.Me, AllianceMemberPermission.InviteToAlliance))
                return;
            ListView.Initialize(AllianceInvitationHandler.Instance.GetFor(Prosper.Player.Me.Alliance()));
        }

        private void OnInviteResponse(OperationResponse response)
        {
            if (response.ReturnCode == 0)
            {
                SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericInfo().Setup("Invitation sent successfully.");
                // On success the input text and its suggestions are cleared, the same way
                // OnDisable clears them.
                SuggestionInput.InputField.text = string.Empty;
                SuggestionInput.Clear();
            }
            else
            {
                SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericInfo().Setup("Invitation failed:\n" + response.DebugMessage);
            }
        }

        private void OnApplicationsChanged(Prosper.Entities.Alliances.Alliance alliance, Prosper.Player applicant)
        {
            // Application events for any alliance other than the local player's are ignored.
            if (alliance == null || alliance != Prosper.Player.Me.Alliance())
                return;
            ApplicationListView.Initialize(alliance.GetApplications());
        }

        #endregion
    }
}
