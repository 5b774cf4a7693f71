/*
 * An effect context that exposes the owning Player to conditions and effects.
 */
namespace Prosper.Attributes.Effects.Context
{
	public interface IOwnerContext : IContext
	{
        Player Owner{ get; }
	}
}
