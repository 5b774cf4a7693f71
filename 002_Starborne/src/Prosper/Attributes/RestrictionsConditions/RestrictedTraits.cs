/*
 * Trait restrictions checked through ITraitRestrictionSolver. RequiredTraits needs every listed
 * trait present, RestrictedTraits needs every listed trait absent, and both fail when the solver
 * cannot answer trait queries.
 */
using Prosper.Attributes.RestrictionsConditions;
using System.Collections.Generic;

namespace Prosper.Attributes.RestrictionsConditions {
    public class RequiredTraits : IRestriction {

        /// <summary>
        /// No constructor sets Types, so it must be assigned before IsValid or ToString runs.
        /// </summary>
        public List<string> Types { get; set; }

        public bool IsValid(IRestrictionSolver solver) {
            ITraitRestrictionSolver tSolver = solver as ITraitRestrictionSolver;
            if (tSolver != null) {
                // Stops at the first missing trait. An empty list passes.
                foreach (var type in Types) {
                    if (!tSolver.HasTrait(type)) {
                        return false;
                    }
                }
                return true;
            } 
            return false;
        }

        public override string ToString() {
            string temp = "Required traits:";
            foreach (string type in Types) {
                temp += "\n\t - " + type;
            }
            return (temp);
        }
    }

    public class RestrictedTraits : IRestriction {

        public List<string> Types { get; set; }

        public bool IsValid(IRestrictionSolver solver) {
            ITraitRestrictionSolver tSolver = solver as ITraitRestrictionSolver;
            if (tSolver != null) {
                // Stops at the first trait found, and an empty list passes. As with
                // RequiredTraits, Types must be assigned first.
                foreach (var type in Types) {
                    if (tSolver.HasTrait(type)) {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public override string ToString() {
            string temp = "Restricted traits:";
            foreach (string type in Types) {
                temp += "\n\t - " + type;
            }
            return (temp);
        }
    }
}
