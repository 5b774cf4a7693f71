/*
 * Combat outcome codes from 0 to 2. DefenderWin and AttackerWin are aliases of the Victory names.
 */
namespace Prosper.Commons.Entities.Messages
{
	public enum CombatResultType
	{
		Inconclusive = 0,
		DefenderVictory = 1,
		AttackerVictory = 2,
		DefenderWin = DefenderVictory,
		AttackerWin = AttackerVictory
    }
}
