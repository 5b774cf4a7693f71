/*
 * Maps hex indices to cells through XEnumerable.TrySelect, with Cell.ExistsAt as the selector.
 */
using System.Collections.Generic;
using DravaRix;

namespace Prosper.Board
{
    public static class CellHelper
    {
        public static IEnumerable<Cell> AsCells(this IEnumerable<HexIndex> indices)
        {
            return XEnumerable.TrySelect<HexIndex, Cell>(indices, Cell.ExistsAt);
        }
    }
}
