/*
 * Lists fifteen card categories, numbered by position from 0 (Terran) to 14 (Trader), so inserting
 * a member renumbers every later one.
 */
namespace Prosper.Attributes.Cards
{
	public enum CardCategory
	{
        Terran,
        Lunar,
        Martian,
        Relic,
        Material,
        Mercenary,
        Broker,
        Accelerant,
        Annex,
        Builder,
        Charge,
        ConstructionTime,
        Quest,
        Reward,
        Trader
	}
}
