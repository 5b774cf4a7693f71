/*
 * Scales a base value by the factor StatValues holds for an attribute, read with 1.0 as the
 * indexer's second argument. For example, a base of 10 with a factor of 1.5 gives 15.
 */
using DravaRix;

namespace Prosper.Attributes
{
    public class Multiplier : IModifiers
    {
        public StatValues Modifiers { get; private set; }

        public Multiplier(StatValues mods)
        {
            Modifiers = mods;
        }

        public double this[Attrib attribute, double baseValue]
        {
            get { return baseValue * Modifiers[attribute, 1.0f]; }
        }
    }
}
