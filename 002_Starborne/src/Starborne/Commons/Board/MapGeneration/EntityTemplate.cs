/*
 * Pairs a template ID with a prototype body; GetCopy returns the body's own GetCopy result, not
 * the prototype itself.
 */
using Starborne.Commons.Board.Galaxy;

namespace Starborne.Commons.Board.MapGeneration {
    public class EntityTemplate
    {
        public int ID { get; set; }

        public ABody Entity { get; set; }

        public ABody GetCopy()
        {
            return Entity.GetCopy();
        }
    }

}
