/*
 * Cell content kinds, where many aliases share the first five values, 0 to 4.
 */
namespace Prosper.Board
{
	public enum ContentType
	{
        Void,
        Planet,
        Resource,
        Moon,
        Star,
        Empty = Void,
        None = Void,
        PLANET = Planet,
        Terrain = Planet,
        RESOURCE = Resource,
        Field = Resource,
        Belt = Resource,
        /// <summary>
        /// Set explicitly because, after Belt (2), the next implicit value would be 3, which is
        /// Moon's value.
        /// </summary>
        Station = 5,
        Pirate = 6,
        DANGER = 7,
        COP = 8,
        NC = 9
	}
}
