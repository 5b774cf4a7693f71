/*
 * A restriction solver that answers whether a trait, named by a string, is present.
 */
namespace Prosper.Attributes.RestrictionsConditions
{
	public interface ITraitRestrictionSolver : IRestrictionSolver
    {
        bool HasTrait(string trait);
    }
}
