using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Outposts;

namespace Starborne.Commons.Combat.Structures
{
    /// <summary>
    /// A nearby outpost that fights for the defenders, as the combat report lists it.
    /// </summary>
    public class OutpostCombatParticipant
    {
        [BsonElement("_type")] public OutpostType Type { get; private set; }
        [BsonElement("_l")] public int Level { get; private set; }

        public OutpostCombatParticipant(OutpostType type, int level)
        {
            Type = type;
            Level = level;
        }
    }
}
