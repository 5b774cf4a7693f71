/*
 * Looks up fleets by id, by hex position, by owning player, or by the empire or station they
 * belong to. Every lookup except the id lookup returns a sequence.
 */
using System.Collections.Generic;
using Prosper.Entities.Empires;
using Prosper.Entities.Stations;

namespace Prosper
{
	public interface IFleetHandler
	{
		Fleet WithId(int id);
        IEnumerable<Fleet> GetFleetsAt(HexIndex pos);
        IEnumerable<Fleet> GetFleetsOwnedBy(Player owner);
        IEnumerable<Fleet> GetFor(Empire empire);
        IEnumerable<Fleet> GetFor(Station station);
	}
}
