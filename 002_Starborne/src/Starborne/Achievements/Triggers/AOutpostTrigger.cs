/*
 * Base for single triggers tied to one OutpostType. It stores the type and copies it with the
 * progress state. It also resolves the outpost definition whose name the subclasses' ToString
 * output uses.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.GameRules.Structures;
using Prosper.Entities.Outposts;

namespace Starborne.Achievements.Triggers
{
    [BsonDiscriminator(RootClass = false)]
    [BsonKnownTypes(typeof(AttackOutpostOfType), typeof(ConstructOutpostOfType), typeof(DisableOutpostOfType), typeof(UpgradeOutpostOfType), typeof(UpgradeOutpostOfTypeToLevel))]
    public abstract class AOutpostTrigger : ASingleTrigger
    {
        /// <summary>
        /// The type of outpost
        /// </summary>
        [BsonElement("tId")]
        public OutpostType Type { get; set; }

        public AOutpostTrigger(byte id, OutpostType type, int needed) : base(id, needed)
        {
            this.Type = type;
        }

        public AOutpostTrigger(AOutpostTrigger other) : base(other) { this.Type = other.Type; }

        public AOutpostTrigger()
        {
        }

        /// <summary>
        /// Resolved on each call from the current Type through OutpostRules, so a changed Type
        /// changes the name in later descriptions.
        /// </summary>
        protected OutpostDefinition GetDefinition()
        {
            return OutpostRules.GetDefinition(Type);
        }
    }
}
