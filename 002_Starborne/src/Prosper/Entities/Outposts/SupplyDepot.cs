/*
 * Outpost that is always created operational and reads its two effects, stacking-penalty reduction
 * and extra supplier resource capacity, from its stats. It also shows both effects as text for
 * display.
 */
using Prosper.Entities.Stations;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.GameRules.Structures;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class SupplyDepot : Outpost
    {
        /// <summary>
        /// Passes OutpostState.Operational to the base constructor, so a new depot works at once.
        /// </summary>
        public SupplyDepot(Station station, HexIndex position, int level = 1) : base(station, position, level, OutpostState.Operational)
        {
        }

        [BsonIgnore]
        public override OutpostType OPType
        {
            get { return OutpostType.SupplyDepot; }
        }

        [BsonIgnore]
        public double StackingPenaltyReduction
        {
            get
            {
                return Stats.GetAttribute(Attrib.OP_STACKPENALTY);
            }
        }

        [BsonIgnore]
        public double SupplierResourceCapacity
        {
            get
            {
                return Stats.GetAttribute(Attrib.OP_PROD_CAP);
            }
        }

        public override string PropertiesToString()
        {
            // The penalty reduction is shown with at most two decimals, and the capacity is shown
            // as its raw value after a plus sign.
            return string.Format("Stacking Penalty Reduction: {0}\nSupplier Resource Capacity: +{1}", StackingPenaltyReduction.ToString("0.##"), SupplierResourceCapacity);
        }
    }
}
