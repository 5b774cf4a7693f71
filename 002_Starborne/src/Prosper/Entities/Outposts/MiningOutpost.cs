/*
 * Mining outpost that works like MiningColony but on resource cells. It takes the owner's
 * IsResource cells within radius 1 of its cell, sums them through HarvestValueHelper and scales
 * the result by its level's yield stat.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;
using Prosper.Board;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class MiningOutpost : Outpost, IHarvestStructure, IHarvester
    {
        [BsonIgnore]
        public override OutpostType OPType => OutpostType.MiningOutpost;

        public MiningOutpost(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        public double HarvestYieldModifier { get { return Stats[Attrib.OP_MOP_YIELD]; } }

        public override string PropertiesToString()
        {
            // This method has no IsOperational check, so a non-operational outpost prints the
            // default HarvestValue that GetHarvestValue returns.
            return string.Format("Resource Production: {0}", GetHarvestValue());
        }

        public HarvestValue GetHarvestValue()
        {
            // Returns a fresh default HarvestValue, skipping the cell lookup, whenever State is
            // anything but Operational.
            if (!IsOperational)
                return new HarvestValue();
            var radius = GetHarvestRadius();

            var harvestable = HarvestValueHelper.GetLocalHarvestCellsFor(Cell, Owner, radius).Where(c => c.IsResource);
            var val = HarvestValueHelper.GetHarvestValue(harvestable) * (HarvestYieldModifier);
            return val;
        }

        public int GetHarvestRadius()
        {
            return 1;
        }

        public IEnumerable<Cell> GetHarvestedCells()
        {
            var range = GetHarvestRadius();
            var cells = HarvestValueHelper.GetLocalHarvestCellsFor(Cell, Owner, range);
            return cells.Where(c => c.IsResource);
        }

        /// <summary>Returns ALL Cells within Mining Outpost Radius</summary>
        public IEnumerable<Cell> GetAllPotentialCells()
        {
            // Not filtered by Owner, unlike GetHarvestedCells, so it can list resource cells in
            // reach that GetHarvestValue does not count.
            var range = GetHarvestRadius();
            var cells = HarvestValueHelper.GetLocalHarvestCells(Cell, range);
            return cells.Where(c => c.IsResource);
        }
    }
}
