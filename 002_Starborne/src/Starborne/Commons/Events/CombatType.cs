/*
 * Two combat kinds: Raid is 0 and Assault is 1.
 */
namespace Starborne.Commons.Events
{
	public enum CombatType { Raid, Assault }
}
