/*
 * Defines the capital ship assembly outpost, which adds nothing to the base Outpost except its
 * type. XOutpostType.IsUniquePerPlayer treats this type as limited to one per player.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Stations;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class CapitalShipAssembly : Outpost
    {
        public CapitalShipAssembly(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        [BsonIgnore]
        public override OutpostType OPType => OutpostType.CapitalShipAssembly;


        public override string PropertiesToString()
        {
            return "TODO: Parse properties to string...";
        }
    }
}
