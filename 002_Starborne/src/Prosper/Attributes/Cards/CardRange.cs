/*
 * Five card ranges, numbered by position from 0 (Local) to 4 (Alliance).
 */
namespace Prosper.Attributes.Cards
{
	public enum CardRange
	{
		Local,
        Armada,
		Combat,
		Empire,
		Alliance
	}
}
