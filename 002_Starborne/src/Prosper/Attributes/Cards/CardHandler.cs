using System.Collections.Generic;
using System.Linq;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Prosper.Attributes.Cards
{
	/// <summary>
	/// Process-wide registry of the card definitions, filled once by Init from the card rules.
	/// Lookups before Init find nothing.
	/// </summary>
	public static class CardHandler
	{
		private static Dictionary<int, Card> _cardsById = new Dictionary<int, Card>();

		/// <summary>
		/// Replaces every card known before. Card ids must be unique or this throws.
		/// </summary>
		public static void Init(IEnumerable<Card> cards)
		{
			_cardsById = cards.ToDictionary(card => card.ID, card => card);
		}

		/// <summary>
		/// Null for an id that names no card.
		/// </summary>
		public static Card GetCardWithId(int id)
		{
			Card card;
			return _cardsById.TryGetValue(id, out card) ? card : null;
		}

		public static IEnumerable<Card> GetCardsOfTypes(params CardType[] types)
		{
			return _cardsById.Values.Where(card => types.Contains(card.Type));
		}

		/// <summary>
		/// Every slot that some card of the given types fits, each once.
		/// </summary>
		public static IEnumerable<CardSlotIndex> GetTypeAssignmentTypes(params CardType[] types)
		{
			return GetCardsOfTypes(types).Where(card => card.AssignmentTypes != null).SelectMany(card => card.AssignmentTypes).Distinct();
		}

		/// <summary>
		/// Every category that some card of the given types has, each once.
		/// </summary>
		public static IEnumerable<CardCategory> GetTypeCategories(params CardType[] types)
		{
			return GetCardsOfTypes(types).Select(card => card.Category).Distinct();
		}
	}
}
