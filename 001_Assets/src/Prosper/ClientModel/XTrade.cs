using Prosper.Board;
using Prosper.Entities.Outposts;

namespace Prosper.ClientModel
{
    /// <summary>
    /// Extension that builds a trade link's dictionary key from the spiral indices of its A and B
    /// outposts, in that order.
    /// </summary>
    public static class XTrade
    {
        public static DualKey GetKey(this TradeLink link)
        {
            return new DualKey(link.A.Position.SpiralIndex, link.B.Position.SpiralIndex);
        }
    }
}
