/*
 * Four rarity tiers from 0 (Common) to 3 (Legendary), so comparing the numbers keeps the declared
 * order.
 */
namespace Prosper.Attributes.Cards
{
	public enum CardRarity
	{
		Common,
		Rare,
		Epic,
		Legendary
	}
}
