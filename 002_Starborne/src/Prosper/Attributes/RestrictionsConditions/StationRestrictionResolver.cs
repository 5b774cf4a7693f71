/*
 * Adapts a Station to the building, outpost, trait and level restriction solvers, answering each
 * query from the station's outposts, buildings and cards. Ship-type restrictions fail against it.
 */
using System.Linq;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;

namespace Prosper.Attributes.RestrictionsConditions {

    public class StationRestrictionResolver : IBuildingRestrictionSolver, IOutpostRestrictionSolver, ITraitRestrictionSolver, ILevelRestrictionResolver {
        public Station Station { get; set; }
        public int Level { get; }

        /// <summary>
        /// Level is fixed at construction. The two-argument form lets restrictions be checked
        /// against a level other than the station's current one.
        /// </summary>
        public StationRestrictionResolver(Station station) : this(station, station.Level) {}
        public StationRestrictionResolver(Station station, int level) {
            Station = station;
            Level = level;
        }

        public Outpost GetOutpost(OutpostType type) {
            return Station.Outposts.FirstOrDefault(o => o.OPType == type);
        }

        public bool HasBuildingAtLevel(int type, int level) {
            return Station.BuildingHandler.GetBuildings().Any(b => b.TypeId == type && (b.Level >= level));
        }

        public bool HasTrait(string trait) {
            return Station.Cards.AllCards.SelectMany(c => c.Traits).Any(t => t.Equals(trait));
        }
    }

}
