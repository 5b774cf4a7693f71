/*
 * Adapts a Fleet to the ship-type, trait and level restriction solvers. Building and outpost
 * restrictions fail against it because it implements neither.
 */
using System.Linq;

namespace Prosper.Attributes.RestrictionsConditions {
    public class FleetRestrictionResolver : IShipTypeRestrictionSolver, ITraitRestrictionSolver, ILevelRestrictionResolver {
        
        public Fleet Fleet { get; set; }

        public int Level { get { return Fleet.Level; } }
        
        public FleetRestrictionResolver(Fleet fleet) {
            Fleet = fleet;
        }

        public UnitType GetUnitType() {
            return Fleet.Type;
        }

        public bool HasTrait(string trait) {
            // Flattens the traits of all fleet cards, and one equal trait is enough.
            return Fleet.Cards.AllCards.SelectMany(c => c.Traits).Any(t => t.Equals(trait));
        }
    }
}
