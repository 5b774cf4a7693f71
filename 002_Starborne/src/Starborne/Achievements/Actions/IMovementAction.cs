/*
 * A movement given as a start hex, a destination hex and a movement kind.
 */
using Prosper;
using Prosper.Board;
using Starborne.Commons.Events;

namespace Starborne.Achievements.Actions
{
	public interface IMovementAction
	{
		HexIndex Position    { get; }
		HexIndex Destination { get; }
		MovementType MovementType { get; }
	}
}
