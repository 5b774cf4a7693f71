/*
 * Manages alliance invitations. It lists them per alliance or per player, and it sends, cancels,
 * and accepts or declines them. It clears every invitation of an alliance or a player, with the
 * player given either as an object or as a short id.
 */
using System.Collections.Generic;
using Prosper.Entities.Alliances;

namespace Prosper.Managers
{
	public interface IAllianceInvitationHandler
	{
		IEnumerable<AllianceInvitation> GetFor(Alliance alliance);
		IEnumerable<AllianceInvitation> GetFor(Player player);

		void CancelInvitation(Player playerCancelling, Player playerInvited);
		void SendInvite(Player recruiter, Player target);
		void RespondToInvitation(Player decider, AllianceInvitation invitation, bool isAccepted);

		void ClearInvitationsFor(Alliance alliance);
		void ClearInvitationsFor(Player player);
		void ClearInvitationsFor(short playerId);
	}
}
