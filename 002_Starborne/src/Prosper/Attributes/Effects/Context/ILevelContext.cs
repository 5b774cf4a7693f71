/*
 * An effect context that exposes an integer Level to conditions and effects.
 */
namespace Prosper.Attributes.Effects.Context
{
	
	public interface ILevelContext : IContext
	{
		int Level { get; }
	}
}
