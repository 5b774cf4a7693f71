/*
 * Base for single triggers tied to one UnitType. The type is stored as "T", copied along with the
 * progress state, and resolved to a unit definition for display text.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.GameRules.Units;
using Prosper;

namespace Starborne.Achievements.Triggers
{
    [BsonDiscriminator(RootClass = false)]
    [BsonKnownTypes(typeof(DestroyUnitOfType), typeof(DestroyUnitsOfTypeInCombat), typeof(CreateFleetOfType), typeof(ProduceUnitOfType))]
    public abstract class AUnitTrigger : ASingleTrigger
    {
        /// <summary>
        /// The type of unit
        /// </summary>
        [BsonElement("T")]
        public UnitType Type { get; set; }

        public AUnitTrigger() { }

        public AUnitTrigger(byte id, UnitType type, int needed) : base(id, needed)
        {
            this.Type = type;
        }

        public AUnitTrigger(AUnitTrigger other) : base(other) { this.Type = other.Type; }

        /// <summary>
        /// Subclasses read the definition's Name, as CreateFleetOfType does in its description.
        /// </summary>
        protected UnitDefinition GetDefinition()
        {
            return UnitRules.GetDefinition(Type);
        }
    }
}
