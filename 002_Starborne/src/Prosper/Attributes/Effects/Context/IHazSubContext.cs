/*
 * A context that wraps a further, untyped IContext in its Context property.
 */
namespace Prosper.Attributes.Effects.Context
{
	
	public interface IHazSubContext : IContext
	{
		IContext Context{ get; }
	}
}
