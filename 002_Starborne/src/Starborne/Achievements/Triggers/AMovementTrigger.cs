/*
 * Base for single triggers tied to one MovementType, stored under the BSON element name "T" and
 * copied along with the progress state.
 */
using Starborne.Commons.Events;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Achievements.Triggers
{
    [BsonDiscriminator(RootClass = false)]
    [BsonKnownTypes(typeof(MovementCompleted))]
    public abstract class AMovementTrigger : ASingleTrigger
    {
        /// <summary>
        /// The type of movement
        /// </summary>
        [BsonElement("T")]
        public MovementType Type { get; set; }

        /// <summary>
        /// Protected, so only subclasses pass the byte id, the movement type and the needed count.
        /// </summary>
        protected AMovementTrigger(byte id, MovementType type, int needed) : base(id, needed)
        {
            this.Type = type;
        }

        public AMovementTrigger() { }

        public AMovementTrigger(AMovementTrigger other) : base(other) { this.Type = other.Type; }
    }
}
