/*
 * An effect context that tells whether its subject is a capital.
 */
namespace Prosper.Attributes.Effects.Context
{
	public interface ICapitalContext : IContext
	{
		bool IsCapital{ get; }
	}
}
