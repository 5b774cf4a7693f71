/*
 * Supplies the rule definitions for the game, stations, outposts, buildings and units, with one
 * getter for each.
 */
using Prosper;
using Starborne.GameRules.Structures;
using Starborne.GameRules.Units;

namespace Starborne.Commons.GameRules
{
	public interface IRuleLoader
	{
		GameRuleDefinitions     GetGameRules();
		StationRuleDefinitions  GetStationRules();
		OutpostRuleDefinitions  GetOutpostRules();
		BuildingRuleDefinitions GetBuildingRules();
		UnitRuleDefinitions     GetUnitRules();
	}
}
