using Prosper;

namespace Starborne.Commons.Combat.Units
{
    /// <summary>
    /// The ships of one type in a station's hangar, defending it. Garrisons have no id and no
    /// cards; a report tells them apart by unit type.
    /// </summary>
    public class GarrisonCombatUnit : ACombatUnit
    {
        private GarrisonCombatUnit()
            : base(0, default(UnitType), 0, false)
        { }

        public GarrisonCombatUnit(Unit garrison)
            : base(garrison)
        { }

        public GarrisonCombatUnit(GarrisonCombatUnit garrison, double totalDamageReceived, double totalSuppressionReceived)
            : base(garrison, totalDamageReceived, totalSuppressionReceived)
        { }
    }
}
