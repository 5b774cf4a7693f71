/*
 * Passes a context whose movement type is in AcceptedTypes. It tries a direct
 * IMovementTypeContext, then a provider of one, then a wrapped sub-context, and any other context
 * fails. An empty AcceptedTypes rejects every context.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes.Effects.Context;
using Starborne.Commons.Events;
using System.Text;

namespace Prosper.Attributes.RestrictionsConditions {
    public class OperationCondition : ICondition {
        public List<MovementType> AcceptedTypes { get; set; }

        public OperationCondition() {
            AcceptedTypes = new List<MovementType>();
        }

        public OperationCondition(params MovementType[] types) {
            AcceptedTypes = types.ToList();
        }

        public bool IsValid(IContext context) {
            IMovementTypeContext movetext = context as IMovementTypeContext;
            if (movetext != null) {
                // MovementType is treated as flags. A context whose type is an accepted value
                // combined with MovementType.System also matches, but no other combination does.
                return AcceptedTypes.Any(t => t == movetext.MovementType || movetext.MovementType == (MovementType.System | t));
            }
            IHazContext<IMovementTypeContext> typeContext = context as IHazContext<IMovementTypeContext>;
            if (typeContext != null) {
                return IsValid(typeContext.GetContext());
            }
            var solverContext = context as IHazSubContext;
            return (solverContext != null && IsValid(solverContext.Context));
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            // Unlike the target-type lists, the header has no newline, so the whole text stays on
            // one line.
            sb.Append("Works when: ");
            foreach (var req in AcceptedTypes) {
                sb.Append("\t" + req);
            }
            return sb.ToString();
        }
    }


}
