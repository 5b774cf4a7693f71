using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Outposts;
using Starborne.GameRules.Structures;

namespace Prosper.Commons.Entities.Messages
{
    /// <summary>
    /// A building the spies saw, and its level.
    /// </summary>
    public class BuildingReconReport
    {
        [BsonElement("_tId")]
        public int TypeId { get; set; }

        [BsonElement("_l")]
        public int Level { get; set; }

        public BuildingDefinition GetDefinition()
        {
            return BuildingRules.GetDefinition(TypeId);
        }
    }

    /// <summary>
    /// An outpost of the target the spies saw, and its level.
    /// </summary>
    public class OutpostReconReport
    {
        [BsonElement("_type")]
        public OutpostType Type { get; set; }

        [BsonElement("_l")]
        public int Level { get; set; }
    }

    /// <summary>
    /// A fleet the spies saw: its unit type and its N ships.
    /// </summary>
    public class FleetReconReport
    {
        [BsonElement("_type")]
        public UnitType Type { get; set; }

        [BsonElement("_n")]
        public int N { get; set; }
    }
}
