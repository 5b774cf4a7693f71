namespace Prosper.Attributes.RestrictionsConditions
{
    /// <summary>
    /// Root of the solvers a restriction is checked against. It has no members; a restriction
    /// looks for the solver interface it understands and fails when the solver lacks it.
    /// </summary>
    public interface IRestrictionSolver
    {
    }
}
