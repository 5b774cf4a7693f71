/*
 * Effect reach, numbered from 0 (Local) to 6 (Alliance). Self is an alias of Local, so it is also
 * 0.
 */
namespace Prosper.Attributes.Effects
{
	public enum EffectRange
	{
		Local,
        Cell,
		Supplied,
		Combat,
        Armada,
		Empire,
		Alliance,
		Self = Local
	}
}
