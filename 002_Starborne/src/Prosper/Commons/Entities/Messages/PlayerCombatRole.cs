/*
 * A player's part in a combat: None (0), Attacker (1), Defender (2) or Reinforcer (3).
 */
namespace Prosper.Commons.Entities.Messages
{
	public enum PlayerCombatRole
	{
        None = 0,
        Attacker = 1,
        Defender = 2,
        Reinforcer = 3,
    }
}
