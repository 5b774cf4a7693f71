/*
 * A named orbiting body; its copy constructor, used by GetCopy, adds the name to what the
 * OrbitingBody copy constructor copies.
 */
namespace Starborne.Commons.Board.Galaxy {
    public class Moon : OrbitingBody, INamedBody {

        public Moon() {
            // Parameterless constructor for serialization
        }

        public Moon(Moon other) : base(other)
        {
            Name = other.Name;
        }

        public string Name { get; set; }

        public void SetName(string name)
        {
            Name = name;
        }

        public override ABody GetCopy()
        {
            return new Moon(this);
        }
    }
}
