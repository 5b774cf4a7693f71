using System;
using System.Globalization;
using Prosper;
using Prosper.Attributes;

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
        public static string DisplayValue(Attrib attrib, double value)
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
    }
}
