/*
 * Anything that exposes its full set of effects as an enumeration.
 */
using System.Collections.Generic;

namespace Prosper.Attributes.Effects
{
	public interface IEffective
	{
		IEnumerable<Effect> AllEffects { get; }
	}
}
