/*
 * Card kinds. Attachable, COMMODITY and MODULE are aliases for 0, 2 and 3, and the rest run from 4
 * (Ability) to 8 (Spellship).
 */
namespace Prosper.Attributes.Cards
{
	public enum CardType
	{
		Attachment,
		Consumable,
		Commodity,
		Module,
		Attachable = Attachment,
		COMMODITY = Commodity,
		MODULE = Module,
		Ability = 4,
		Passive = 5,
		Quest = 6,
		Ship = 7,
		Spellship = 8
	}
}
