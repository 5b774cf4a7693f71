/*
 * A producer at a hex position, with a supplier and a DynamicResource output. Listeners can
 * subscribe to its parameterless ValueChanged event.
 */
using Prosper.Board;
using Prosper.GamePieces;

namespace Prosper.Entities.Outposts
{
	public interface IResourceProducer
	{
		HexIndex Position { get; }
		ISupplier Supplier { get; }
		DynamicResource Production { get; }
		event System.Action ValueChanged;
	}
}
