/*
 * Looks up movement events by id, by owning player, or all of them. It can also query a hex as the
 * current location, the origin or the destination, through separate At, From and To methods on the
 * same hex.
 */
using System.Collections.Generic;
using Prosper;
using Prosper.Board;
using Starborne.Commons.Events;

namespace Starborne.Commons.Managers.Events
{
	public interface IMovementEventHandler
	{
		MovementEvent               GetMovementEventWithId(int id);
		IEnumerable<MovementEvent>  GetMovementEventsAt(HexIndex hex);
		IEnumerable<MovementEvent>  GetMovementEventsFrom(HexIndex hex);
		IEnumerable<MovementEvent>  GetMovementEventsTo(HexIndex hex);
		IEnumerable<MovementEvent>  GetMovementEventsOwnedBy(Player player);
		IEnumerable<MovementEvent>  GetAllMovements();
	}
}
