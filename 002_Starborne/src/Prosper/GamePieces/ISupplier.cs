/*
 * A supplier exposes its owner, position, supply status and stats; the contravariant generic form
 * adds a per-type check.
 */
using Prosper.Attributes;

namespace Prosper.GamePieces
{
	public interface ISupplier
	{
		Player Owner { get; }
		HexIndex Position { get; }
		bool IsOutOfSupply { get; }
		IStats Stats { get; }
	}

	public interface ISupplier<in TType> : ISupplier
	{
		bool CanHandle(TType type);
	}
}
