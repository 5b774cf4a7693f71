/*
 * Something owned by a player that yields the effects reaching a given range, optionally narrowed
 * to one target kind.
 */
namespace Prosper.Attributes.Effects
{
	public interface IEffectSupplier
	{
        Player Owner { get; }
		System.Collections.Generic.IEnumerable<Effect> GetEffectsAtRange(EffectRange range);
		System.Collections.Generic.IEnumerable<Effect> GetEffectsAtRange(EffectRange range, EffectTarget target);
	}
}
