/*
 * Outpost kinds as byte codes, with every main value given explicitly.
 */
namespace Prosper.Entities.Outposts
{
	public enum OutpostType : byte
	{
	    /// <summary>
	    /// Unknown is 14, not 0, so default(OutpostType) is a zero that no member names.
	    /// </summary>
	    Unknown = 14,
		MissileBattery = 0x1,
		InterdictionSphere = 0x2,
		Fortress = 0x3,
		Scanner = 0x4,
		TradePost = 0x5,
		Stargate = 0x6,
        MiningOutpost = 0x7,
        SupplyDepot = 0x8,
        MiningColony = 0x9,
        HeavyShipAssembly = 0xA,
        NavyBase = 0xB ,
        CapitalShipAssembly = 0xD,
		/// <summary>
		/// HabitationDome is 0xC but is declared after 0xD, so the numbers, not the declaration
		/// order, are the codes.
		/// </summary>
		HabitationDome = 0xC,
		Trade = TradePost,
		/// <summary>
		/// The remaining kinds take the values 133 to 141, which still fit in a byte.
		/// </summary>
		Outpost = 133,
		Capital = 134,
		Crucible = 135,
		DeadSpace = 136,
		Drilling = 137,
		ExileCitadel = 138,
		Nexus = 139,
		Purification = 140,
		Refiner = 141
	}
}
