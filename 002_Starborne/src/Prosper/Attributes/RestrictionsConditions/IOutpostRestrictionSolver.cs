/*
 * A restriction solver that looks up an Outpost by its OutpostType.
 */
using Prosper.Entities.Outposts;

namespace Prosper.Attributes.RestrictionsConditions
{
    public interface IOutpostRestrictionSolver : IRestrictionSolver
    {
        Outpost GetOutpost(OutpostType type);
    }
}
