/*
 * An internal view of a unit group's counts by condition, the damage and suppression it received,
 * and whether it is destroyed.
 */
namespace Starborne.Commons.Combat.Units
{
	internal interface ICombatUnit
	{
		int CountRemaining { get; }
		int CountSuppressed { get; }
		int CountActive { get; }
		int CountDestroyed { get; }

		double TotalDamageReceived { get; }
		double TotalSuppressionReceived { get; }

		bool IsDestroyed { get; }
	}
}
