/*
 * Alliance subclass with a stored faction id. Its named constructor passes isOpen false, so these
 * alliances start with IsOpen false.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Shared.Commons.Entities.Alliances;

namespace Prosper.Entities.Alliances
{
    public class NpcAlliance : Alliance
    {
        [BsonElement("fid")]
        public int FactionId { get; private set; }

        public NpcAlliance() : base() {}

        public NpcAlliance(int factionId, string name, string description)
            : base(name, description, false)
        {
            FactionId = factionId;
        }
    }
}
