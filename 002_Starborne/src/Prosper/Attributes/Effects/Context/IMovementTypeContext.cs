/*
 * An effect context that exposes a MovementType to conditions and effects.
 */
using Starborne.Commons.Events;

namespace Prosper.Attributes.Effects.Context
{
	
	public interface IMovementTypeContext : IContext
	{
		MovementType MovementType{ get; }
	}
}
