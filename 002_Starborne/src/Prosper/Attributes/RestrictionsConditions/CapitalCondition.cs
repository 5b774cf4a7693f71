/*
 * Checks whether a context's capital flag equals Condition, unwrapping sub-contexts until one
 * exposes ICapitalContext; a context that never does fails the check.
 */
using Prosper.Attributes.Effects.Context;

namespace Prosper.Attributes.RestrictionsConditions {
    public class CapitalCondition : ICondition {
        public bool Condition { get; set; }

        public bool IsValid(IContext context) {
            var solver = context as ICapitalContext;
            if (solver != null) {
                return solver.IsCapital == Condition;
            } 
            // A wrapper recurses into its inner context, and a context of neither kind returns
            // false.
            var solverContext = context as IHazSubContext;
            return (solverContext != null && IsValid(solverContext.Context));
        }
        
        public override string ToString() {
            return "CapitalCondition: " + Condition;
        }
    }
}
