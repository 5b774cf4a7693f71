/*
 * A named orbiting body whose copy keeps its name. Unknown elements in a stored document are
 * skipped on deserialization instead of raising an error.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Commons.Board.Galaxy
{
    [BsonIgnoreExtraElements]
    public class Planet : OrbitingBody, INamedBody
    {
        public Planet()
        {
            // Parameterless constructor for serialization
        }

        public Planet(Planet other) : base(other)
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
            return new Planet(this);
        }
    }
}
