/*
 * Lists the invitations the current player has received. Setup asks AllianceInvitationHandler for
 * the player's invites. When the GetInvites response is Ok, or when the handler reports
 * invitations added or removed, the list view is rebuilt from the handler's current invitations
 * for the player; a failed response shows the debug message in a dialog.
 */
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Commons.Enums;
using Prosper.Entities.Alliances;
using Starborne.Client.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class ReceivedInvitePanel : AAllianceSubPanel
    {
        public ReceivedInviteListView ListView;

        public override void OnEnable()
        {
            base.OnEnable();
            // These handlers are attached only while the panel is enabled; OnDisable removes the
            // same three.
            NetworkRelay.AddListener(OperationCode.GetInvites, OnGetInvitesResponse);
            AllianceInvitationHandler.InvitationsAdded += AllianceInvitationHandlerOnInvitationChanged;
            AllianceInvitationHandler.InvitationsRemoved += AllianceInvitationHandlerOnInvitationChanged;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            NetworkRelay.RemoveListener(OperationCode.GetInvites, OnGetInvitesResponse);
            AllianceInvitationHandler.InvitationsAdded -= AllianceInvitationHandlerOnInvitationChanged;
            AllianceInvitationHandler.InvitationsRemoved -= AllianceInvitationHandlerOnInvitationChanged;
        }

        private void OnGetInvitesResponse(OperationResponse response)
        {
            if (response.ReturnCode == (short)GenericReturnCode.Ok)
            {
                ListView.Initialize(AllianceInvitationHandler.Instance.GetFor(Prosper.Player.Me));
            }
            else
            {
                UI_PanelManager.Instance.ToggleGenericDialog()
                    .Setup("Error:\n" + response.DebugMessage, "OK", string.Empty, null, null, true, false);
            }
        }

        public override void Setup()
        {
            AllianceInvitationHandler.Instance.RequestInvitesForPlayer();
        }

        public override void Setup(int allianceId)
        {
            // The alliance id is ignored, because received invites depend only on the player.
            Setup();
        }

        private void AllianceInvitationHandlerOnInvitationChanged(AllianceInvitation[] invitations)
        {
            // Every change rebuilds the whole list from the handler rather than applying only the
            // invitations passed in.
            ListView.Initialize(AllianceInvitationHandler.Instance.GetFor(Prosper.Player.Me));
        }
    }
}
