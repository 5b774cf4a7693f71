/*
 * Maps a sequence of positioned items to their positions lazily, keeping their order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Prosper.Board {

    public static class XIHazPosition {

        public static IEnumerable<HexIndex> GetPositions<T>(this IEnumerable<T> items) where T : IHazPosition {
            return items.Select(i => i.Position);
        }
    }

}
