/*
 * Extension filters over an IEffective's AllEffects by exact Target, exact Range, or both; each
 * returns a lazy LINQ query, so AllEffects is read only when the result is enumerated.
 */
namespace Prosper.Attributes.Effects
{
	using System;

	using System.Collections.Generic;
	using System.Linq;

	public static class XEffective
	{
		public static IEnumerable<Effect> For(this IEffective effective, EffectTarget target)
		{
			return effective.AllEffects.Where(e => e.Target == target);
		}
		public static IEnumerable<Effect> At(this IEffective effective, EffectRange range)
		{
			return effective.AllEffects.Where(e => e.Range == range);
		}
		public static IEnumerable<Effect> ForTargetAtRange(this IEffective effective, EffectTarget target, EffectRange range)
		{
			return effective.AllEffects.Where(e => e.Target == target && e.Range == range);
		}
	}
}
