/*
 * Mining colony that harvests planet and moon cells within radius 1 of its cell. GetHarvestValue
 * sums those cells through HarvestValueHelper and scales the sum by the level's yield stat. The
 * two cell listers return the owner's harvested cells and every planet or moon in reach.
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
    public class MiningColony : Outpost, IHarvestStructure, IHarvester
    {
        public MiningColony(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        public override OutpostType OPType { get { return OutpostType.MiningColony; } }


        public double HarvestYieldModifier { get { return Stats[Attrib.OP_MC_YIELD]; } }

        public override string PropertiesToString()
        {
            // Checked before GetHarvestValue is called, so a non-operational colony shows
            // "Inactive" rather than an empty value.
            if (!IsOperational)
                return "Inactive";

            return string.Format("Resource Production: {0}\n", GetHarvestValue());
        }

        public HarvestValue GetHarvestValue()
        {
            if (!IsOperational)
                return new HarvestValue();

            // Uses the same filter as GetHarvestedCells. Both read their reach from
            // GetHarvestRadius, so changing that radius changes the value and the listed cells
            // together.
            var harvestable = HarvestValueHelper.GetLocalHarvestCellsFor(Cell, Owner, GetHarvestRadius()).Where(c => c.IsPlanet || c.IsMoon);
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
            return cells.Where(c => c.IsPlanet || c.IsMoon);
        }

        /// <summary>Returns ALL Cells within Mining Outpost Radius</summary>
        public IEnumerable<Cell> GetAllPotentialCells()
        {
            var range = GetHarvestRadius();
            // Calls GetLocalHarvestCells without Owner, so the cells are not filtered by owner as
            // they are in GetHarvestedCells.
            var cells = HarvestValueHelper.GetLocalHarvestCells(Cell, range);
            return cells.Where(c => c.IsPlanet || c.IsMoon);
        }
    }
}
