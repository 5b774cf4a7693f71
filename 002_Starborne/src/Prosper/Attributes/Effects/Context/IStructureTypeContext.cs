/*
 * An effect context that exposes a StructureType to conditions and effects.
 */
using Prosper.GamePieces.Structures;

namespace Prosper.Attributes.Effects.Context
{
	public interface IStructureTypeContext : IContext
	{
		StructureType StructureType{ get; }
	}
}
