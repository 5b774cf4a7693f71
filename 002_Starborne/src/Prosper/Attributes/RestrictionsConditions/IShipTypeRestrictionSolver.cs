/*
 * A restriction solver that reports the UnitType that restrictions check.
 */
namespace Prosper.Attributes.RestrictionsConditions
{
    public interface IShipTypeRestrictionSolver : IRestrictionSolver
    {
        UnitType GetUnitType();
    }
}
