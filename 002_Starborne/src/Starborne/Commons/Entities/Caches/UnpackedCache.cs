/*
 * Public-field container for the contents of an opened cache: prestige, influence as a double,
 * resources, unit counts per type, and card ids.
 */
using System.Collections.Generic;
using Prosper;

namespace Starborne.Commons.Entities.Caches
{
    public class UnpackedCache : AEntity<int>
    {
        public UnpackedCache()
        {
            
        }

        public int Prestige;
        public double Influence;
        public DynamicResource Resources;
        public Dictionary<UnitType, short> Units;
        public List<int> CardIds;
    }
}
