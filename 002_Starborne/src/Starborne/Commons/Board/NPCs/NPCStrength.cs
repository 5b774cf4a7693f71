/*
 * NPC strength tiers 0–5, with None at 0. Each DIFFICULTY_n name is one below its value, so
 * DIFFICULTY_0 is 1, and Heroic, Legendary, Dominator and Emperor share 4 and 5.
 */
namespace Starborne.Commons.Board.NPCs
{
	public enum NPCStrength { None, Level0, Level1, Level2, HeavyShipCardDispenser, CapitalShipCardDispenser,
		DIFFICULTY_0 = Level0, DIFFICULTY_1 = Level1, DIFFICULTY_2 = Level2, DIFFICULTY_3 = HeavyShipCardDispenser, DIFFICULTY_4 = CapitalShipCardDispenser,
		Heroic = HeavyShipCardDispenser, Legendary = CapitalShipCardDispenser, Dominator = HeavyShipCardDispenser, Emperor = CapitalShipCardDispenser }
}
