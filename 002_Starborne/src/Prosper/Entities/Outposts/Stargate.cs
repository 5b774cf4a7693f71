/*
 * Stargate outpost exposing a fleet speed boost read from its level's stats. The value is not
 * gated by IsOperational and is printed unformatted after a plus sign.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Entities.Stations;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class Stargate : Outpost
    {
        public Stargate(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        [BsonIgnore]
        public override OutpostType OPType { get { return OutpostType.Stargate; } }

        [BsonIgnore]
        public double StargateSpeedBoost { get { return Stats.GetAttribute(Attrib.OP_SG_MOVESPDBOOST); } }

        public override string PropertiesToString()
        {
            return string.Format("Fleet speed boost: +{0}", StargateSpeedBoost);
        }
    }
}
