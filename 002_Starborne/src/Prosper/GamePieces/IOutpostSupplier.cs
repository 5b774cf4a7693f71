/*
 * Joins the patron and supplier roles for outposts; a single public CanHandle(OutpostType)
 * satisfies both bases.
 */
using System.Collections.Generic;
using Prosper.Entities.Outposts;

namespace Prosper.GamePieces
{
    public interface IOutpostSupplier : IPatron<OutpostType>, ISupplier<OutpostType>
    {
        IEnumerable<HexIndex> InfluenceArea { get; }
        bool CanBuild(OutpostType type);
    }
}
