/*
 * Routes alliance invitation calls to one process-wide handler held in a static field.
 * AssignHandler must run before any accessor, since each accessor reads the Handler property,
 * which throws ArgumentException while no handler is set. Listing, sending, answering and
 * cancelling invites all pass straight through, so their behaviour comes entirely from whichever
 * handler is assigned.
 */
using System;
using System.Collections.Generic;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;

namespace Prosper.Managers
{
	public sealed class AllianceInvitationManager
	{
		private static IAllianceInvitationHandler _handler;

		static IAllianceInvitationHandler Handler
		{
			get
			{
				if(_handler == null)
					throw new ArgumentException("AllianceManager: No handler assigned!");
				return _handler;
			}
		}

		public static void AssignHandler(IAllianceInvitationHandler handler)
		{
			_handler = handler;
		}

		/// <summary>
		/// Clears the handler only when the caller passes the one now assigned, so an older owner
		/// cannot drop a newer handler.
		/// </summary>
		public static void ReleaseHandler(IAllianceInvitationHandler handler)
		{
			if (_handler == handler)
				AssignHandler(null);
		}

		#region Accessors & Mutators
		public static IEnumerable<AllianceInvitation> GetInvites(Alliance alliance)
		{
			return Handler.GetFor(alliance);
		}

		public static IEnumerable<AllianceInvitation> GetInvites(Player player)
		{
			return Handler.GetFor(player);
		}

		public static void SendInvite(Player recruiter, Player invitee)
		{
			Handler.SendInvite(recruiter, invitee);
		}

		public static void RespondToInvitation(Player decider, AllianceInvitation invitation, bool isAccepted)
		{
			Handler.RespondToInvitation(decider, invitation, isAccepted);
		}

		public static void CancelInvitation(Player playerCancelling, Player playerInvited)
		{
			Handler.CancelInvitation(playerCancelling, playerInvited);
		}
		#endregion
	}
}
