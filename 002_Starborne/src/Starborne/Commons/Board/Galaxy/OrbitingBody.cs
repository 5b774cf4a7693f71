/*
 * Base for bodies that orbit another body. GetSystem asks the Parent, which is not stored and must
 * be set with SetParent first, otherwise GetSystem throws. The discriminator attributes let the
 * four listed subclasses round-trip through BSON.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Commons.Board.Galaxy {
    [BsonDiscriminator(RootClass = false)]
    [BsonKnownTypes(typeof(Planet), typeof(Moon), typeof(StartingLocation), typeof(NpcLocation))]
    public class OrbitingBody : ABody {

        public OrbitingBody()
        {
            // Parameterless constructor for serialization
        }

        public OrbitingBody(OrbitingBody other) : base(other)
        {
            
        }

        [BsonIgnore]
        public ABody Parent { get; private set; }

        public override ASystem GetSystem() {
            return Parent.GetSystem();
        }

        public override ABody GetCopy()
        {
            return new OrbitingBody(this);
        }

        public void SetParent(ABody parent)
        {
            Parent = parent;
        }
    }
}
