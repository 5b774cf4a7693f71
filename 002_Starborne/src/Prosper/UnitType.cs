/*
 * Unit kinds stored in a byte, each with an explicit value. None, Invalid and NoShip are all
 * aliases of Unknown, which is 0.
 */
namespace Prosper
{
	public enum UnitType : byte
	{
        Unknown = 0,
		LightAssault = 1,
		LightDefense = 2,
		HeavyAssault = 3,
		HeavyDefense = 4,
		Dreadnought = 5,
		Carrier = 6,
        Bomber = 7,
        Invasion = 8,
        Industrial = 9,
        Scout = 10,
        /// <summary>
        /// Probe is 12, so no member has the value 11.
        /// </summary>
        Probe = 12,
        Commander = 13,
        Freighter = 14,
        None = Unknown,
        Invalid = Unknown,
        NoShip = Unknown,
        /// <summary>
        /// The later kinds run from 25 to 40, so every value fits in a byte.
        /// </summary>
        IndustrialFleet = 25,
        Corvette = 26,
        Destroyer = 27,
        Battleship = 28,
        Intimidator = 29,
        Fighter = 30,
        Frigate = 31,
        Carrack = 32,
        Morrigi = 33,
        Shadow = 34,
        Light = 35,
        Assault = 36,
        Drone = 37,
        StationLowTower = 38,
        StationHighTower = 39,
        StationCrystalTower = 40
	}
}
