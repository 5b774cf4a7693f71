/*
 * Passes an effect's target only when it equals, or is a subtype of, one of the listed
 * EffectTarget types. Wrapper contexts are unwrapped recursively, and any other context fails.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using System.Text;

namespace Prosper.Attributes.RestrictionsConditions {
    public class IncludedTargetTypes : ICondition {

        public List<EffectTarget> Types { get; private set; }

        public IncludedTargetTypes() {
            Types = new List<EffectTarget>();
        }
        public IncludedTargetTypes(params EffectTarget[] targets) {
            Types = targets.ToList();
        }

        public bool IsValid(IContext context) {
            ITargetTypeContext targetContext = context as ITargetTypeContext;
            if (targetContext != null) {
                // Listing a parent type admits all its subtypes. An empty list admits nothing, so
                // every check fails.
                return Types.Any(t => t == targetContext.TargetType || targetContext.TargetType.IsSubTypeOf(t));
            } else {
                var solverContext = context as IHazSubContext;
                return (solverContext != null && IsValid(solverContext.Context));
            }
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            // Entries are appended after the header's newline on one tab-separated line.
            sb.AppendLine("Valid on: ");
            foreach (var req in Types) {
                sb.Append("\t"+ req);
            }
            return sb.ToString();
        }
    }

}
