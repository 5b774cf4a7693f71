/*
 * Restriction that passes when the solver finds an outpost of Type whose level is at least Level.
 * A solver without outpost support fails, and so does a missing outpost.
 */
using Prosper.Entities.Outposts;
using DravaRix;

namespace Prosper.Attributes.RestrictionsConditions {
    public class RequiredOutpost : IRestriction {
        public OutpostType Type { get; set; }
        public int Level { get; set; }

        public bool IsValid(IRestrictionSolver solver) {
            IOutpostRestrictionSolver outSolver = solver as IOutpostRestrictionSolver;
            if (outSolver != null) {
                // Only the outpost returned here is checked, and with the station resolver that is
                // the first one of this type.
                Outpost outpost = outSolver.GetOutpost(Type);
                if (outpost != null) {
                    return outpost.Level >= Level;
                }
            }
            return false;
        }

        public override string ToString() {
            return string.Format("Required: {0} level {1}.", XString.SplitCamelCase(Type.ToString()), Level);
        }
    }

}
