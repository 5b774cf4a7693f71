/*
 * Heavy ship construction outpost, reported as OutpostType.HeavyShipAssembly. It adds no
 * properties of its own, so its status text is empty, and XOutpostType.IsUniquePerPlayer counts
 * this type as one per player.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Board;
using Prosper.Commons;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;


namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class HeavyShipConstructionArray : Outpost
    {
        public HeavyShipConstructionArray(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        [BsonIgnore]
        public override OutpostType OPType => OutpostType.HeavyShipAssembly;


        public override string PropertiesToString()
        {
            return string.Empty;
        }
    }
}
