/*
 * Checks a level against the comparison and threshold held in ALevelCondition. It looks for the
 * level through three routes in turn: a direct ILevelContext, a provider of one, or a wrapped
 * sub-context.
 */
using Prosper.Attributes.Effects.Context;

namespace Prosper.Attributes.RestrictionsConditions {
    public class LevelCondition : ALevelCondition {
        
        public override bool IsValid(IContext context) {
            var solver = context as ILevelContext;
            if (solver != null) {
                return IsLevelValid(solver.Level);
            }
            var contextSolver = context as IHazContext<ILevelContext>;
            if (contextSolver != null) {
                return IsValid(contextSolver.GetContext());
            }
            // This route is checked last, so a context that exposes a level directly is never
            // unwrapped.
            var solverContext = context as IHazSubContext;
            return (solverContext != null && IsValid(solverContext.Context));
        }

        public override string ToString() {
            return string.Format("Required: Level {0} {1}.", Type, Level);
        }
    }
}
