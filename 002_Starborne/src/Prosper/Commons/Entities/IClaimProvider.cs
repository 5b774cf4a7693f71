/*
 * Something at a hex position, owned by a player, that exposes an integer ClaimRadius and a double
 * ClaimStrength.
 */
using Prosper.Board;

namespace Prosper.Commons.Entities {
	public interface IClaimProvider {
		HexIndex Position { get; }
		Player Owner { get; }
		int ClaimRadius { get; }
		double ClaimStrength { get; }
	}
}
