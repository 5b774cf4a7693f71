/*
 * An effect context that exposes a UnitType to conditions and effects.
 */
namespace Prosper.Attributes.Effects.Context
{
	public interface IUnitTypeContext : IContext
	{
		UnitType UnitType{ get; }
	}
}
