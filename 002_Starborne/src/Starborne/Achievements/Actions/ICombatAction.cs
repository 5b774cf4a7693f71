/*
 * Reports one combat from the acting player's side: the target, whether it was a victory, damage
 * done and taken, per-unit-type counts destroyed, suppressed on each side and lost, and the
 * structure involved.
 */
using System.Collections.Generic;
using Prosper;
using Prosper.GamePieces.Structures;

namespace Starborne.Achievements.Actions
{
	public interface ICombatAction
	{
		Player               Target          { get; }
		bool                 Victory         { get; }
		int                  DamageDone      { get; }
		int                  DamageTaken     { get; }
		Dictionary<UnitType, int> Destroyed       { get; }
		Dictionary<UnitType, int> EnemiesSuppressed  { get; }
		Dictionary<UnitType, int> FriendliesSuppressed { get; }
		Dictionary<UnitType, int> Lost            { get; }
		IStructure Structure       { get; }
	}
}
