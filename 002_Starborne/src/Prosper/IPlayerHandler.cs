/*
 * Looks up players: the local player, a player by short id or by name, or all players.
 */
using System.Collections.Generic;

namespace Prosper {
	public interface IPlayerHandler {
		Player Me { get; }
		Player Number(short id);
		Player Named(string playerName);
		IEnumerable<Player> AllPlayers { get; }
	}
}
