/*
 * Restriction that passes when a level solver reports a level of at least Level; any other solver
 * fails.
 */
using Prosper.Attributes.RestrictionsConditions;

namespace Prosper.Attributes.RestrictionsConditions {
    public class MinimumLevel : IRestriction {
        public int Level { get; set; }

        public bool IsValid(IRestrictionSolver solver) {
            ILevelRestrictionResolver lSolver = solver as ILevelRestrictionResolver;
            if (lSolver != null && lSolver.Level >= Level) {
                return true;
            }
            return false;
        }

        public override string ToString() {
            // Shows Level plus one, so with Level 2 the text asks for level 3, though level 2
            // already passes.
            return string.Format(" - Must be at least level {0}.", Level + 1);
        }
    }
}
