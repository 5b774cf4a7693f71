/*
 * Which players an effect covers, numbered by position from 0 (All) to 4 (Enemies).
 */
namespace Prosper.Attributes.Effects
{
	public enum EffectCoverage
	{
		All,
		Owner,
		Allies,
		Confederacy,
        Enemies
	}
}
