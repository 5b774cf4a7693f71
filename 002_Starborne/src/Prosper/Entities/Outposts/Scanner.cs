/*
 * Scanner outpost that provides vision. For the missions, movement and structures layers it
 * reports its Radius stat as reach and its strength stat as scan strength, and 0 for any other
 * layer. GetScanStrengthAt combines these for a position and is the only member here that checks
 * IsOperational.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;
using Prosper.Board;
using Prosper.Entities.Stations;
using Starborne.Commons.Detection;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class Scanner : Outpost, IVisionProvider
    {
        public Scanner(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        /// <summary>
        /// Uses Radius alone, without checking State, so a non-operational scanner still lists its
        /// cells.
        /// </summary>
        public IEnumerable<Cell> ObservableCells()
        {
            return Position.GetSurroundingArea(Radius).AsCells();
        }

        public override string PropertiesToString()
        {
            return string.Format("Scanner strength (in radius): {0}", Strength);
        }

        [BsonIgnore]
        public override OutpostType OPType { get { return OutpostType.Scanner; } }
        [BsonIgnore]
        public int Strength { get { return (int)Stats[Attrib.OP_SCANNER_STRENGTH]; } }

        public bool CanSee(VisionLayer layer)
        {
            return layer == VisionLayer.Missions || layer == VisionLayer.Movement || layer == VisionLayer.Structures;
        }

        public int GetRadius(VisionLayer layer)
        {
            if (((IVisionProvider)this).CanSee(layer))
                return Radius;
            return 0;
        }

        /// <summary>
        /// Returns the same value as GetRadius.
        /// </summary>
        public int GetMaxRadius(VisionLayer layer)
        {
            if (((IVisionProvider)this).CanSee(layer))
                return Radius;
            return 0;
        }

        public double GetScanStrength(VisionLayer layer)
        {
            if (((IVisionProvider) this).CanSee(layer))
                return Stats[Attrib.OP_SCANNER_STRENGTH];
            return 0;
        }

        /// <summary>
        /// With Radius 3, a layer it sees gets the full strength at distance 3 and 0 at distance 4;
        /// strength does not fall off with distance inside the radius.
        /// </summary>
        public double GetScanStrengthAt(VisionLayer layer, HexIndex position)
        {
            if (!IsOperational) return 0;

            if (((IVisionProvider) this).CanSee(layer))
                if(this.Position.DistanceTo(position) <= ((IVisionProvider)this).GetRadius(layer))
                    return ((IVisionProvider) this).GetScanStrength(layer);
            return 0;
        }
    }
}
