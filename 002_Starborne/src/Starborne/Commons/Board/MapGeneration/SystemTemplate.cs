/*
 * Pairs an ID and Weight with a prototype system; GetCopy returns that system's GetCopy result
 * instead of the stored instance.
 */
using Starborne.Commons.Board.Galaxy;

namespace Starborne.Commons.Board.MapGeneration {
    public class SystemTemplate
    {
        public int ID { get; set; }

        public int Weight { get; set; }

        public ASystem System { get; set; }

        public ASystem GetCopy()
        {
            return this.System.GetCopy();
        }
    }
}
