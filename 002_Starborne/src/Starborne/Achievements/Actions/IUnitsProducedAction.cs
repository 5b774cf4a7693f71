/*
 * An amount of units of one type that were produced.
 */
using Prosper;

namespace Starborne.Achievements.Actions
{
	public interface IUnitsProducedAction
	{
		UnitType Type   { get; }
		int      Amount { get; }
	}
}
