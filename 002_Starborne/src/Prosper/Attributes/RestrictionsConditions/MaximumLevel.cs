/*
 * Restriction that passes when a level solver reports a level of at most Level; any other solver
 * fails.
 */
using Prosper.Attributes.RestrictionsConditions;

namespace Prosper.Attributes.RestrictionsConditions {
    public class MaximumLevel : IRestriction {
        public int Level { get; set; }

        public bool IsValid(IRestrictionSolver solver) {
            ILevelRestrictionResolver lSolver = solver as ILevelRestrictionResolver;
            if (lSolver != null && lSolver.Level <= Level) {
                return true;
            }
            return false;
        }

        public override string ToString() {
            // Shows Level plus one, so with Level 4 the text reads "can not exceed 5" while level
            // 4 still passes.
            return string.Format(" - Level can not exceed {0}.", Level + 1);
        }

    }

}
