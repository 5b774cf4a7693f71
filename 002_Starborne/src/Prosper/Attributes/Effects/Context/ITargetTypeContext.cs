/*
 * An effect context that exposes the EffectTarget kind of its subject.
 */
namespace Prosper.Attributes.Effects.Context
{
	
	public interface ITargetTypeContext : IContext
	{
		EffectTarget TargetType{ get; }
	}
}
