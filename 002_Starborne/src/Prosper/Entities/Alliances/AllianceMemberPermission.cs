/*
 * Alliance permissions numbered from 0 (None) to 9 (FlagPlacement), with Full set to 10, followed
 * by aliases. Each alias has the number of the permission it names, so KickPlayer, CanKickPlayers
 * and ExpelMembers are all 7 and compare equal.
 */
using System;

namespace Prosper.Entities.Alliances
{
    [Flags]
	public enum AllianceMemberPermission
	{
	    None,
        Chat,
		EditMotd,
		ManageProfile,
		SetRivalry,
		ColorAlliances,
		RecruitMembers,
		ExpelMembers,
		ManageRoles,
		FlagPlacement,
		Full = 10,
		Message = Chat,
		CanSpeakInGroupChat = Chat,
		/// <summary>
		/// Six aliases share RecruitMembers' value 6, so a switch statement can use only one of
		/// these names as a case label.
		/// </summary>
		AcceptAlliancePlayer = RecruitMembers,
		DeclineAlliancePlayer = RecruitMembers,
		InviteToAlliance = RecruitMembers,
		INVITE_TO_ALLIANCE = RecruitMembers,
		InvitePlayers = RecruitMembers,
		RevokeInvitation = RecruitMembers,
		KickPlayer = ExpelMembers,
		CanKickPlayers = ExpelMembers,
		WhichPlayersCanKickOtherMembers = ExpelMembers,
		Promote = ManageRoles,
		ManageRanks = ManageRoles,
		IsAllowedToSetRoles = ManageRoles,
		SetDiplomaticRelationships = SetRivalry,
		SetOtherAllianceRelations = SetRivalry,
		EditRelationships = SetRivalry,
		ManageAlliances = SetRivalry,
		SetTargetAllianceColor = ColorAlliances,
		SetOtherAllianceColor = ColorAlliances
    }
}
