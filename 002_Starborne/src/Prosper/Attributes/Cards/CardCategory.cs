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
        Annex
	}
}
