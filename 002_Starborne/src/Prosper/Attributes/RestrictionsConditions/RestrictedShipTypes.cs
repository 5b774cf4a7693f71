/*
 * Whitelist and blacklist restrictions on a unit's ship type. Both read the type through
 * IShipTypeRestrictionSolver, and both fail for solvers that lack it, such as the station
 * resolver.
 */
using System.Collections.Generic;
using System.Linq;
using DravaRix;

namespace Prosper.Attributes.RestrictionsConditions {
    
    public class AllowedShipTypes : IRestriction {

        public AllowedShipTypes() {
            Types = new List<UnitType>();
        }
        public AllowedShipTypes(params UnitType[] types) {
            Types = types.ToList();
        }

        public List<UnitType> Types { get; private set; }

        public bool IsValid(IRestrictionSolver solver) {
            IShipTypeRestrictionSolver uSolver = solver as IShipTypeRestrictionSolver;
            // An empty Types list allows no ship type, so every check fails.
            return (uSolver != null && Types.Contains(uSolver.GetUnitType()));
        }

        public override string ToString() {
            string temp = "Allowed ship types:";
            foreach (UnitType type in Types) {
                // Each type goes on its own indented line, with its camel case split into words.
                temp += "\n\t - " + XString.SplitCamelCase(type.ToString());
            }
            return (temp);
        }
    }

    public class RestrictedShipTypes : IRestriction {

        public RestrictedShipTypes() {
            Types = new List<UnitType>();
        }
        public RestrictedShipTypes(params UnitType[] types) {
            Types = types.ToList();
        }

        public List<UnitType> Types { get; set; }

        public bool IsValid(IRestrictionSolver solver) {
            IShipTypeRestrictionSolver uSolver = solver as IShipTypeRestrictionSolver;
            // Passes when the type is absent from Types, so an empty list passes every ship. A
            // solver without ship types still fails rather than passing.
            return (uSolver != null && !Types.Contains(uSolver.GetUnitType()));
        }

        public override string ToString() {
            string temp = "Restricted ship types:";
            foreach (UnitType type in Types) {
                temp += "\n\t - " + XString.SplitCamelCase(type.ToString());
            }
            return (temp);
        }
    }
}
