/*
 * Looks up alliances by id, empire or name, and performs membership actions. A leader can open or
 * close applications, and players can apply, leave, or be kicked by another player.
 */
using System.Collections.Generic;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using Starborne.Players;

namespace Prosper.Managers
{
	public interface IAllianceHandler
	{
		IEnumerable<Alliance> GetAll();
		Alliance Get(int id);
		Alliance GetAllianceFor(Empire empire);
		Alliance WithName(string name);

		void SetAvailability(Player leader, bool isOpenForApplications);
		void Apply(Alliance alliance, Player playerApplying);

		void LeaveAlliance(Player playerLeaving);
		void KickMember(Player kicker, Player member);
	}
}
