/*
 * Looks up an Empire by id, or by its owner given either as a Player or as a short player id.
 */
using Prosper.Entities.Empires;

namespace Prosper {
	public interface IEmpireHandler {
		Empire Get(int id);
		Empire GetByOwner(Player rule);
		Empire GetByOwner(short playerId);
	}
}
