/*
 * Extension methods that read an attribute's settings through GameAttributes.GetDefinition, so an
 * unregistered attribute gets default settings rather than an error.
 */
using System;
using Prosper.Attributes;
using DravaRix;

namespace Prosper
{
    public static class XAttrib
    {

        public static bool IsSupplyDependent(this Attrib attr)
        {
            return GameAttributes.GetDefinition(attr).IsSupplyDependent;
        }

        public static bool IsAffectedByCount(this Attrib attr)
        {
            return GameAttributes.GetDefinition(attr).AffectedByCount;
        }

        public static double Clamp(this Attrib attr, double value)
        {
            var def = GameAttributes.GetDefinition(attr);
            // Limits are applied max first, then min, and the type rounding below comes after
            // both.
            if (def.HasMaxValue) value = value.OrAtMost(def.MaxValue);
            if (def.HasMinValue) value = value.OrAtLeast(def.MinValue);
            switch (def.Type)
            {
                case AttributeType.Boolean:
                    // Any positive value becomes 1 and everything else 0, e.g. 0.2 gives 1 and -3
                    // gives 0.
                    value = value > 0 ? 1 : 0;
                    break;
                case AttributeType.Integer:
                    // Floor rounds down, not toward zero: 3.9 gives 3 and -1.5 gives -2.
                    value = Math.Floor(value);
                    break;
            }
            return value;
        }

        public static double Default(this Attrib attr)
        {
            return GameAttributes.GetDefinition(attr).Default;
        }
    }
}
