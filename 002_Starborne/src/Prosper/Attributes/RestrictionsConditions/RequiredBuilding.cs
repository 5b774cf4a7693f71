/*
 * Restriction that delegates to a building solver's HasBuildingAtLevel with type id Type and
 * Level; solvers without that interface fail.
 */
using Prosper.Attributes.RestrictionsConditions;
using DravaRix;

namespace Prosper.Attributes.RestrictionsConditions {
    public class RequiredBuilding : IRestriction {
        public int Type { get; set; }
        public int Level { get; set; }

        public bool IsValid(IRestrictionSolver solver) {
            IBuildingRestrictionSolver bSolver = solver as IBuildingRestrictionSolver;
            // The station resolver counts any building of that type at Level or above.
            return (bSolver != null && bSolver.HasBuildingAtLevel(Type, Level));
        }

        public override string ToString() {
            return string.Format("Required: {0} level {1}.", XString.SplitCamelCase(Type.ToString()), Level);
        }
    }
}
