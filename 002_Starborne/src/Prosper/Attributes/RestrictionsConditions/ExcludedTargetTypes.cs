/*
 * Passes an effect's target only when it matches none of the listed EffectTarget types, where a
 * match means equal or a subtype. Wrapper contexts are unwrapped recursively, and any other
 * context fails.
 */
using System.Collections.Generic;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using System.Linq;
using System.Text;

namespace Prosper.Attributes.RestrictionsConditions {
    public class ExcludedTargetTypes : ICondition {

        public List<EffectTarget> Types { get; private set; }

        public ExcludedTargetTypes() {
            Types = new List<EffectTarget>();
        }
        public ExcludedTargetTypes(params EffectTarget[] types) {
            Types = types.ToList();
        }

        public bool IsValid(IContext context) {
            ITargetTypeContext targetContext = context as ITargetTypeContext;
            if (targetContext != null) {
                // Excluding a parent type also excludes its subtypes. An empty list excludes
                // nothing, so every target-type context passes.
                return (!Types.Any(t => t == targetContext.TargetType || targetContext.TargetType.IsSubTypeOf(t)));
            } else {
                var solverContext = context as IHazSubContext;
                return (solverContext != null && IsValid(solverContext.Context));
            }
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            // The header ends with a newline, but the entries follow on a single tab-separated
            // line.
            sb.AppendLine("Not valid on: ");
            foreach (var req in Types) {
                sb.Append("\t" + req);
            }
            return sb.ToString();
        }
    }

}
