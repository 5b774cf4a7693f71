/*
 * Star sizes from 0 (None) to 3 (Giant). Regular is an alias for Star, so it is 2.
 */
namespace Prosper.Board
{
	public enum ContentStarType
    {
        None,
        Dwarf,
        Star,
        Giant,
        Regular = Star
    }
}
