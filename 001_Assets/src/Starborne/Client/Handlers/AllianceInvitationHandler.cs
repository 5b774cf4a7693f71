/*
 * Keeps the client's in-memory cache of alliance invitations in step with the server. Public
 * methods send requests through NetworkRelay.SendOperation, and the replies come back to the
 * OperationResponse callbacks that OnInitialized registers by operation code. Invitations the
 * server pushes arrive through the EventCode listeners. Each callback adds to or removes from the
 * base collection, keyed by int invitation id. The TriggerItemsAdded and TriggerItemsRemoved
 * overrides forward those changes to static events. OnCleared must remove exactly the pairs
 * OnInitialized adds so that no callback fires after clearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Client.UI;
using Prosper.ClientObjects.Alliances;
using Prosper.Entities.Alliances;
using Prosper.Managers;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Networking;

namespace Starborne.Client.Handlers
{
	public class AllianceInvitationHandler : AClientHandler<AllianceInvitation, int>, IAllianceInvitationHandler
	{
		/// <summary>
		/// There is no cached field, so every access asks ClientServices again.
		/// </summary>
		public static AllianceInvitationHandler Instance => ClientServices.Get<AllianceInvitationHandler>();

		/// <summary>
		/// These events are static, so subscribers hear changes from whichever instance
		/// ClientServices returns.
		/// </summary>
		public static event Action<AllianceInvitation[]> InvitationsAdded;
        public static event Action<AllianceInvitation[]> InvitationsRemoved;


		protected override void OnInitialized()
		{
			AddListener(OperationCode.RequestAllianceInvites, OnInvitesReceived);
			AddListener(OperationCode.RequestAllianceRecruitmentInvites, OnRecruitmentInvitesReceived);
			AddListener(OperationCode.InvitePlayerToAlliance, OnInvitedPlayer);
			AddListener(OperationCode.RespondToInvitation, OnInviteDecision);
			AddListener(OperationCode.CancelInvitation, OnCancelInvitation);

			AddListener(EventCode.InvitationToAllianceReceived, OnInviteReceived);
			AddListener(EventCode.InvitationDeclined, OnInvitationDeclined);
		}
		protected override void OnCleared()
		{
			RemoveListener(OperationCode.RequestAllianceInvites, OnInvitesReceived);
			RemoveListener(OperationCode.RequestAllianceRecruitmentInvites, OnRecruitmentInvitesReceived);
			RemoveListener(OperationCode.InvitePlayerToAlliance, OnInvitedPlayer);
			RemoveListener(OperationCode.RespondToInvitation, OnInviteDecision);
			RemoveListener(OperationCode.CancelInvitation, OnCancelInvitation);

			RemoveListener(EventCode.InvitationToAllianceReceived, OnInviteReceived);
			RemoveListener(EventCode.InvitationDeclined, OnInvitationDeclined);
		}

		public void RemoveAll()
		{
			// ToList takes a snapshot, so each removal does not change the sequence being
			// iterated.
			foreach (var invitation in GetAll().ToList())
			{
				RemoveInvitation(invitation);
			}
		}

		#region events
		// If the local player is invited to a new alliance
		private void OnInviteReceived(ExitGames.Client.Photon.EventData data)
        {
			// The whole invitation object travels under the InvitationId code, and the as-cast
			// yields null for any other type.
			AllianceInvitation invitation = data.Parameters.Get(ParameterCode.InvitationId) as AllianceInvitation;

            Add(invitation);
        }

		// If the local player declines an invite
        private void OnInvitationDeclined(ExitGames.Client.Photon.EventData data)
        {
            // The direct cast throws if the parameter is absent or is not an int.
            int allianceId = (int)data.Parameters.Get(ParameterCode.AllianceId);

			Player me = PlayerManager.Me;
			// Only the local player's invitations are touched. For example, with cached invites
			// from alliances 3 and 7 and an event carrying 7, just the alliance-7 invite goes.
			var invitations = GetFor(me).Where(x => x.AllianceId == allianceId).ToList();

			foreach (var invitation in invitations)
			{
				RemoveInvitation(invitation);
			}
        }
		#endregion

		#region remote calls
		/// <summary>
		/// Removes the invite from memory.
		/// </summary>
		private void RemoveInvitation(AllianceInvitation invitation)
		{
			// Only the local cache changes here, and nothing is sent to the server.
			Remove(invitation);
		}

		/// <summary>
		/// The filter is lazy and re-runs on every enumeration, so callers that remove while
		/// iterating must materialize it first.
		/// </summary>
		public IEnumerable<AllianceInvitation> GetFor(Alliance alliance)
		{
			return GetAll().Where(x => x.AllianceId == alliance.Id);
		}

		public IEnumerable<AllianceInvitation> GetFor(Player player)
		{
			return GetAll().Where(x => x.InviteeId == player.Id);
		}

        public void RequestInvitesForPlayer()
        {
            // The reply is handled by OnInvitesReceived.
            NetworkRelay.SendOperation(OperationCode.RequestAllianceInvites);
		}

		public void RequestInvitesForAlliance()
		{
			NetworkRelay.SendOperation(OperationCode.RequestAllianceRecruitmentInvites);
		}

        private void OnInvitesReceived(OperationResponse response)
        {
            if (response.ReturnCode == ReturnCode.Success)
            {
				// After the first successful reply this listener unregisters itself. Later replies
				// to RequestInvitesForPlayer are not added until OnInitialized registers it again.
				RemoveListener(OperationCode.RequestAllianceInvites, OnInvitesReceived);
                AllianceInvitePacket packet = response.Parameters.Get(ParameterCode.AllianceInvitations) as AllianceInvitePacket;
				// If the packet parameter is missing or of another type, packet is null and this
				// line throws.
				Add(packet.Invites.ToArray());
			}
        }

		private void OnRecruitmentInvitesReceived(OperationResponse response)
		{
			if (response.ReturnCode == ReturnCode.Success)
			{
				AllianceInvitePacket packet = response.Parameters.Get(ParameterCode.AllianceInvitations) as AllianceInvitePacket;
				// Unlike OnInvitesReceived, this listener stays registered, so every successful
				// recruitment reply adds its invites.
				Add(packet.Invites.ToArray());
			}
		}

		public void RespondToInvitation(Player decider, AllianceInvitation invitation, bool isAccepted)
        {
			NetworkRelay.SendOperation(OperationCode.RespondToInvitation,
				new ParameterPair(ParameterCode.InvitationId, invitation.Id),
				new ParameterPair(ParameterCode.PlayerId, decider.Id),
				new ParameterPair(ParameterCode.Boolean, isAccepted)	
			);

		}

		private void OnInviteDecision(OperationResponse response)
        {
			if (response.ReturnCode == ReturnCode.Success)
			{
				// The server echoes the decision, and the cache is updated only from this reply,
				// not when the request is sent.
				bool isAccepted = (bool)response.Parameters.Get(ParameterCode.Boolean);

				if (isAccepted)
				{
					// Accepting removes every cached invitation, not just the one answered.
					RemoveAll();
				}
				else
				{
					var invitationId = (int)response.Parameters.Get(ParameterCode.InvitationId);
					// Declining removes just the one, by its int key.
					Remove(invitationId);
				}
			}
			else if (response.ReturnCode == ReturnCode.OperationDenied)
			{
				// Any failure code other than OperationDenied is ignored.
				DialogManager.ShowConfirmationDialog("Unavailable", "Entering or leaving Alliances has been temporarily disabled", null);
			}
		}

		public void SendInvite(Player recruiter, Player target)
		{
			var alliance = recruiter.Alliance();

			// Both checks throw before any network traffic.
			if (alliance == null)
			{
				throw new ArgumentNullException("Can't invite to alliance; recruiter is not part of an Alliance");
			}

			if (!alliance.HasPlayerPermission(recruiter, AllianceMemberPermission.InvitePlayers))
			{
				throw new ArgumentException("Can't invite to alliance; recruiter lacks permission");
			}

			// The recruiter is checked only locally, and just the target's id is sent.
			NetworkRelay.SendOperation(OperationCode.InvitePlayerToAlliance,
                new ParameterPair(ParameterCode.PlayerId, target.Id)
            );
		}

		private void OnInvitedPlayer(OperationResponse response)
        {
            // A successful reply changes nothing in the cache here.
            if (response.ReturnCode == ReturnCode.OperationDenied)
            {
                DialogManager.ShowConfirmationDialog("Unavailable", "Entering or leaving Alliances has been temporarily disabled", null);
            }
        }

		public void CancelInvitation(Player playerCancelling, Player playerInvited)
        {
			// Only the invitee's id is sent.
			NetworkRelay.SendOperation(OperationCode.CancelInvitation,
                new ParameterPair(ParameterCode.PlayerId, playerInvited.Id)
			);
		}

		private void OnCancelInvitation(OperationResponse response)
        {
			if (response.ReturnCode == ReturnCode.Success)
			{
				int allianceId = (int)response.Parameters.Get(ParameterCode.AllianceId);
				// Player ids come as short, matching ClearInvitationsFor(short), while alliance
				// ids are int.
				short playerId = (short)response.Parameters.Get(ParameterCode.PlayerId);

				// At most one invitation is removed: the first cached one for that player and
				// alliance.
				AllianceInvitation invitation = GetFor(PlayerHandler.Instance.GetById(playerId)).FirstOrDefault(i => i.AllianceId == allianceId);
				Remove(invitation);
            }
        }
		#endregion

		/// <summary>
		/// Removes all invitations to a given alliance
		/// </summary>
		/// <param name="alliance"></param>
		public void ClearInvitationsFor(Alliance alliance)
		{
			// This uses the same filter as GetFor(Alliance), snapshotted so that Remove does not
			// disturb iteration.
			IEnumerable<AllianceInvitation> invitations = GetAll().Where(x => x.AllianceId == alliance.Id).ToList();

			foreach (var invite in invitations)
			{
				Remove(invite);
			}
		}


		/// <summary>
		/// Removes all invitations to a given player
		/// </summary>
		public void ClearInvitationsFor(Player player)
		{
			ClearInvitationsFor(player.Id);
		}

		/// <summary>
		/// Removes all invitations to a given player
		/// </summary>
		public void ClearInvitationsFor(short playerId)
		{
			// The matches are collected into an array and passed to Remove in one call, rather
			// than removed one at a time.
			var toRemove = GetAll().Where(xx => xx.InviteeId == playerId).ToArray();
			Remove(toRemove);
		}

		protected override void TriggerItemsAdded(AllianceInvitation[] items)
		{
			// The null-conditional makes this a no-op when nothing is subscribed.
			InvitationsAdded?.Invoke(items);
		}

		protected override void TriggerItemsRemoved(AllianceInvitation[] items)
		{
			InvitationsRemoved?.Invoke(items);
		}
	}
}
