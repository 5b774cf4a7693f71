/*
 * A restriction solver that answers whether a building of an integer type exists at a given level.
 */
namespace Prosper.Attributes.RestrictionsConditions
{
    public interface IBuildingRestrictionSolver : IRestrictionSolver
    {
        bool HasBuildingAtLevel(int type, int level);
    }
}
