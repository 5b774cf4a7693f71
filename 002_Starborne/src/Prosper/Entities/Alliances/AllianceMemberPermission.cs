using System;

namespace Prosper.Entities.Alliances
{
    /// <summary>
    /// Marked [Flags], but the members take implicit sequential values (None 0, Chat 1, EditMotd 2,
    /// ManageProfile 3 and so on). Some values therefore equal combinations of others, so compare
    /// by equality.
    /// </summary>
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
		FlagPlacement
    }
}
