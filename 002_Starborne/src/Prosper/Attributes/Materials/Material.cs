/*
 * Pairs a card id with a count; AsArray expands it into that many entries, each filled through the
 * Card lookup.
 */
using Prosper.Attributes.Cards;

namespace Prosper.Attributes.Materials
{
	public class Material //materialID & amount
	{
		public int id { get; set; }
		public int amount { get; set; }

		public Card Card { get { return CardHandler.GetCardWithId(id); } }

		public Card[] AsArray()
		{
			var cards = new Card[amount];
			for (int i = 0; i < amount; i++)
			{
				cards[i] = Card;
			}
			return cards;
		}
	}
}
