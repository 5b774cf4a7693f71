/*
 * Maps a unit role to the effect target used for effects aimed at that role. Roles with no
 * matching target, including UnitRole.None, fall back to EffectTarget.None.
 */
using Prosper;
using Prosper.Attributes.Effects;

namespace Starborne.GameRules.Units
{
    public static class XUnitRole
    {
        public static EffectTarget AsTargetType(this UnitRole type)
        {
            switch (type)
            {
                case UnitRole.OffenseFleets:
                    return EffectTarget.OffenseShips;
                case UnitRole.DefenseFleets:
                    return EffectTarget.DefenseShips;
                case UnitRole.IndustrialFleets:
                    return EffectTarget.Industrial;
                case UnitRole.ReconFleets:
                    return EffectTarget.Scout;
                default:
                    return EffectTarget.None;
            }
        }
    }
}
