/*
 * Reads a unit's attribute value, multiplied by unit count only when the attribute is
 * count-affected. Fleets delegate to GetStatWithCount and pass 1 for unaffected attributes. Other
 * units multiply the stat by Count: a stat of 10 with Count 4 gives 40 if affected, and 10
 * otherwise.
 */
using Prosper;
using Prosper.Attributes;

namespace Assets.UI_Resources.UI_Scripts.Utility {
    public class UnitAttributeHelper<T> where T : Unit {
        private readonly T _unit;

        public UnitAttributeHelper(T unit) {
            _unit = unit;
        }

        public double this[Attrib attribute] {
            get {
                var fleet = _unit as Fleet;
                if (fleet != null) {
                    return XAttrib.IsAffectedByCount(attribute) ? fleet.GetStatWithCount(attribute) : fleet.GetStatWithCount(attribute, 1);
                }

                return _unit.Stats[attribute] * (XAttrib.IsAffectedByCount(attribute) ? _unit.Count : 1);
            }
        }
    }
}
