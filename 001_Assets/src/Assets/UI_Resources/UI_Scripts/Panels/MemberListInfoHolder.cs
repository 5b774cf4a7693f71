/*
 * Pairs one alliance member's server record with its alliance, that member's role and every role
 * of the alliance; Player is looked up by PlayerId on each read.
 */
using Starborne.Commons.ClientObjects.Alliances;
using Starborne.Shared.Commons.Entities.Alliances;
using Starborne.Client.Handlers;
using Prosper;
using Prosper.Entities.Alliances;

namespace Assets.UI_Resources.UI_Scripts.Panels
{

	public class MemberListInfoHolder
	{

		public Alliance Alliance;

		public AllianceMemberInfo Information;

		public AllianceRole Role;

        public AllianceRole[] Roles;

		public Player Player => PlayerHandler.Instance.GetById(Information.PlayerId);
	}

}
