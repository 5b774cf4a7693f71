/*
 * A rule checked against a restriction solver, returning true when the rule is met.
 */
namespace Prosper.Attributes.RestrictionsConditions
{
	public interface IRestriction
    {
        bool IsValid(IRestrictionSolver solver);
    }
}
