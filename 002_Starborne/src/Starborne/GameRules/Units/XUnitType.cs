/*
 * Extension methods that classify a unit type as capital or not and by group, size and role, plus
 * a display-name helper. Each classification is a fixed mapping with a fallback for types it does
 * not list.
 */
using DravaRix;
using Prosper;

namespace Starborne.GameRules.Units
{
    public static class XUnitType
    {
        public static bool IsCapital(this UnitType type)
        {
            switch (type)
            {
                case UnitType.Dreadnought:
                case UnitType.Carrier:
                case UnitType.Commander:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The checks run in order. Any type that is not Industrial, Scout, Probe or Commander
        /// counts as Combat, including Dreadnought and Carrier.
        /// </summary>
        public static UnitGroup Group(this UnitType type)
        {
            if (type == UnitType.Industrial)
                return UnitGroup.Industry;

            if (type == UnitType.Scout || type == UnitType.Probe)
                return UnitGroup.Recon;

            if (type == UnitType.Commander)
                return UnitGroup.Commander;

            return UnitGroup.Combat;
        }
        /// <summary>
        /// Types that are not listed, such as Commander and Probe, return Undefined.
        /// </summary>
        public static UnitSize Size(this UnitType type)
        {
            switch (type)
            {
                case UnitType.LightAssault:
                case UnitType.LightDefense:
                case UnitType.Scout:
                case UnitType.Industrial:
                    return UnitSize.Light;

                case UnitType.HeavyAssault:
                case UnitType.HeavyDefense:
                case UnitType.Dreadnought:
                case UnitType.Carrier:
                case UnitType.Bomber:
                    return UnitSize.Heavy;

                default:
                    return UnitSize.Undefined;
            }
        }
        /// <summary>
        /// Probe falls to None here even though Group puts it in Recon, and Commander also returns
        /// None.
        /// </summary>
        public static UnitRole Role(this UnitType type)
        {
            switch (type)
            {
                case UnitType.LightAssault:
                case UnitType.HeavyAssault:
                case UnitType.Carrier:
                case UnitType.Bomber:
                    return UnitRole.OffenseFleets;

                case UnitType.LightDefense:
                case UnitType.HeavyDefense:
                case UnitType.Dreadnought:
                    return UnitRole.DefenseFleets;

                case UnitType.Industrial:
                    return UnitRole.IndustrialFleets;

                case UnitType.Scout:
                    return UnitRole.ReconFleets;

                default:
                    return UnitRole.None;
            }
        }

        /// <summary>
        /// Uses the enum member name. When plural is set, a single "s" is appended after
        /// SplitCamelCase runs.
        /// </summary>
        public static string ToStringSharp(this UnitType type, bool plural = false)
        {
            return (type.ToString()).SplitCamelCase() + (plural ? "s" : "");
        }
    }
}
