/*
 * Anything placed on the board at a HexIndex position.
 */
namespace Prosper.Board
{
	public interface IHazPosition
	{
        HexIndex Position { get; }
    }
}
