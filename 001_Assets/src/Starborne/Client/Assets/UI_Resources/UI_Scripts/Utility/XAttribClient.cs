using System;
using System.Globalization;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Localization;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility
{
    /// <summary>
    /// Client companion of Prosper.XAttrib: attribute values as the interface shows them.
    /// </summary>
    public static class XAttribClient
    {
        /// <summary>
        /// Writes value by the attribute's type: a percentage as "12%", a multiplier as "x1.5", a
        /// boolean as Yes or No, an integer floored, anything else with at most two decimals.
        /// </summary>
        public static string DisplayValue(this Attrib attrib, double value)
        {
            switch (GameAttributes.GetDefinition(attrib).Type)
            {
                case AttributeType.Percentage:
                    return (value * 100).ToString("0.##", CultureInfo.InvariantCulture) + "%";
                case AttributeType.Multiplier:
                    return "x" + value.ToString("0.##", CultureInfo.InvariantCulture);
                case AttributeType.Boolean:
                    return value > 0 ? "Yes" : "No";
                case AttributeType.Integer:
                    return Math.Floor(value).ToString(CultureInfo.InvariantCulture);
                default:
                    return value.ToString("0.##", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The string.Format pattern that writes a value as DisplayValue does, e.g. "{0:0.##%}" for a
        /// percentage, so sums of values can be written the same way.
        /// </summary>
        public static string DisplayValueFormat(this Attrib attrib)
        {
            switch (GameAttributes.GetDefinition(attrib).Type)
            {
                case AttributeType.Percentage:
                    return "{0:0.##%}";
                case AttributeType.Multiplier:
                    return "x{0:0.##}";
                case AttributeType.Integer:
                    return "{0:0}";
                default:
                    return "{0:0.##}";
            }
        }

        /// <summary>
        /// An effect is named by the attribute it changes.
        /// </summary>
        public static string DisplayName(this Effect effect)
        {
            return Localize.GetAttributeName(effect.TargetAttribute);
        }

        /// <summary>
        /// An effect's value as the effect itself writes it, e.g. "+20" or "x1.5".
        /// </summary>
        public static string DisplayValue(this Effect effect)
        {
            return effect.ToString();
        }
    }
}
