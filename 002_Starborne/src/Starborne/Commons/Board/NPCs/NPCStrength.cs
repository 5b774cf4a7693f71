namespace Starborne.Commons.Board.NPCs
{
	/// <summary>
	/// Card dispenser strengths follow the numbered levels, so order does not rank strength.
	/// </summary>
	public enum NPCStrength { None, Level0, Level1, Level2, HeavyShipCardDispenser, CapitalShipCardDispenser }
}
