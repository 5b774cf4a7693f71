/*
 * Kinds of thing an effect can target, with every value given explicitly. None is 99 rather than
 * 0, so default(EffectTarget) is Fleet.
 */
namespace Prosper.Attributes.Effects
{
	public enum EffectTarget
	{
		None = 99,
		Fleet = 0,
		Station = 1,
        Commander = 2,
        /// <summary>
        /// These numbers differ from UnitType's: LightAssault is 3 here and 1 there, so one enum
        /// cannot be cast to the other by value.
        /// </summary>
        LightAssault = 3,
        LightDefense = 4,
        HeavyAssault = 5,
        HeavyDefense = 6,
        Dreadnought = 7,
        Carrier = 8,
        Bomber = 9,
        Invasion = 10,
        Industrial = 11,
        Scout = 12,
        /// <summary>
        /// Stealth is 29 and StationOnly is 30, out of declaration order, and no member has the
        /// value 13.
        /// </summary>
        Stealth = 29,
        Probe = 14,
        Freighter = 15,
        SmallShips = 16,
        LargeShips = 17,
        Buildings = 18,
        IndustrialBuildings = 19,
        MilitaryBuildings = 20,
        DomainBuildings = 21,
        RefineryBuildings = 22,
        Outpost = 23,
        StationOnly = 30,
        OffenseShips = 24,
        DefenseShips = 25,
        CombatShips = 26,
        CapitalShips = 27,
        NonCombatShips = 28,
        Self = 31,
        Owned = 32,
        Blockade = 33,
        Freightmgmt_Panel = 34
	}
}
