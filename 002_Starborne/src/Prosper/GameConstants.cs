/*
 * Map size and player cap; Map recomputes the area around the origin hex at MAP_RADIUS on every
 * access.
 */
using System.Collections.Generic;

namespace Prosper
{
    public static class GameConstants
    {
        public const int MAP_RADIUS = 350;
        public const int MAX_PLAYERS_PER_GAME = 20000;
        public static IEnumerable<HexIndex> Map { get { return HexIndex.Zero.GetArea(MAP_RADIUS); } }
    }
}
