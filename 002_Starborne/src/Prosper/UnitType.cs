namespace Prosper
{
	public enum UnitType : byte
	{
        /// <summary>
        /// Values are explicit, and no member uses 11. Keep the existing numbers unchanged.
        /// </summary>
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
        /// Probe is 12.
        /// </summary>
        Probe = 12,
        Commander = 13,
        Freighter = 14
	}
}
