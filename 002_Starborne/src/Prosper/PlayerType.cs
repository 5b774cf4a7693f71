/*
 * Relation to another player stored in a byte, from Neutral (0) to Ally (4). None is an alias of
 * Neutral.
 */
namespace Prosper
{
	public enum PlayerType : byte
    {
		Neutral = 0,
		Confederate = 1,
		NonAggressionPact = 2,
		Enemy = 3,
		Ally,
		None = Neutral
    }
}
