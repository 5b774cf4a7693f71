/*
 * Base for single triggers tied to one building type id. It keeps that id and carries it through
 * the copy constructor, alongside the progress state that ASingleTrigger copies. It also resolves
 * the building definition that subclasses read a display name from.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.GameRules.Structures;

namespace Starborne.Achievements.Triggers
{
    [BsonDiscriminator(RootClass = false)]
    [BsonKnownTypes(typeof(ConstructBuildingOfType), typeof(DestroyBuildingOfType), typeof(UpgradeBuildingOfType), typeof(UpgradeBuildingOfTypeToLevel))]
    public abstract class ABuildingTrigger : ASingleTrigger
    {
        /// <summary>
        /// The type of building
        /// </summary>
        [BsonElement("tId")]
        public int Type { get; set; }

        public ABuildingTrigger() { }

        public ABuildingTrigger(byte id, int type, int needed) : base(id, needed)
        {
            this.Type = type;
        }

        public ABuildingTrigger(ABuildingTrigger other) : base(other)
        {
            this.Type = other.Type;
        }

        /// <summary>
        /// Looks the definition up through BuildingRules by the current Type on every call.
        /// </summary>
        protected BuildingDefinition GetDefinition()
        {
            return BuildingRules.GetDefinition(Type);
        }
    }
}
