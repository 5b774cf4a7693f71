/*
 * A restriction solver that exposes an integer Level for restrictions to check.
 */
namespace Prosper.Attributes.RestrictionsConditions
{
	
	public interface ILevelRestrictionResolver : IRestrictionSolver
	{
		int Level { get; }
	}
}
