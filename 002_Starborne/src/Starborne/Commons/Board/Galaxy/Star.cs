/*
 * A named body that answers GetSystem from a system reference set by SetSystem rather than through
 * a parent. The reference is not stored, and the copy constructor copies only the name. A copy
 * therefore returns null from GetSystem until SetSystem is called.
 */
using MongoDB.Bson.Serialization.Attributes;


namespace Starborne.Commons.Board.Galaxy 
{
    public class Star : ABody, INamedBody {

        [BsonIgnore]
        private ASystem _system;

        public Star()
        {
            // Parameterless constructor for serialization
        }

        public Star(Star other) : base(other) {
            Name = other.Name;
        }

        public override ASystem GetSystem() {
            return _system;
        }

        public override ABody GetCopy()
        {
            return new Star(this);
        }

        public void SetSystem(ASystem system) {
            _system = system;
        }

        public string Name { get; set; }

        public void SetName(string name)
        {
            Name = name;
        }
    }
}
