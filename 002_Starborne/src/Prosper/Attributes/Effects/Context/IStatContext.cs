/*
 * An effect context that exposes an IStats lookup of attribute values.
 */
namespace Prosper.Attributes.Effects.Context
{
	
	public interface IStatContext : IContext
	{
		IStats Stats{get;}
	}
}
