/*
 * Where a combat happens: Station (0), also named System, or Outpost (1).
 */
namespace Starborne.Commons.Combat.Structures
{
	public enum CombatLocationType { Station, Outpost, System = Station }
}
