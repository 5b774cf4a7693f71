/*
 * Tracks a player's cards as a dictionary from card id to an entry that holds a count and the
 * ticks of the last time that card was received. Card objects are resolved through CardHandler
 * only when read, so the stored data is just ids and counts. Adds create entries on demand and
 * stamp the current StarTime. Removals delete an entry once its count falls to zero or below, so
 * most reads also filter on a positive count. Minerals is a separate tally that no card operation
 * touches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes.Cards;
using Starborne.Commons;
using Starborne.Commons.Events.Movers;

namespace Prosper.Inventory
{
    /// <summary>
    /// Core class for representing a player's owned cards.
    /// </summary>
	public class CardInventory
	{
        /// <summary>
        /// Persisted under the short element name; each key is a card id.
        /// </summary>
        [BsonElement("cCn")]
        private Dictionary<int, CardEntry> _cardsById;


        public CardInventory()
        {
            _cardsById = new Dictionary<int, CardEntry>();
        }

        /// <summary>
        /// Stores the given dictionary reference itself, so changes made through either reference
        /// are seen by both.
        /// </summary>
        public CardInventory(Dictionary<int, CardEntry> dic, int minerals = 0)
        {
            _cardsById = dic;
            Minerals = minerals;
        }

        [BsonIgnore]
        public IEnumerable<Card> OwnedCards
        {
            // Evaluated lazily on each enumeration, and only entries with a positive count are
            // included.
            get { return _cardsById.Where(x => x.Value.Count > 0).Select(x => CardHandler.GetCardWithId(x.Key)); }
        }

        public bool OwnsCard(Card card)
        {
            return OwnsCard(card.ID);
        }
        public bool OwnsCard(int cardId)
        {
            return GetCardCount(cardId) > 0;
        }

        public int GetCardCount(int cardId)
        {
            if (_cardsById.ContainsKey(cardId)) return _cardsById[cardId].Count;
            return 0;
        }

        /// <summary>
        /// An id with no entry gives DateTime.MinValue ticks, which is zero.
        /// </summary>
        public long GetCardIdLastReceivedTicks(int cardId)
        {
            return _cardsById.ContainsKey(cardId)
                ? _cardsById[cardId].DateOfLastReceivedTicks
                : DateTime.MinValue.Ticks;
        }

        public int TotalCount
        {
            get { return _cardsById.Values.Sum(cardEntry => cardEntry.Count); }
        }

        /// <summary>
        /// Sums copies, not distinct cards: holding 3 of one matching card and 2 of another gives
        /// 5.
        /// </summary>
        public int CountCardTypes(params CardType[] cardTypes)
        {
            return _cardsById.Where(x => x.Value.Count > 0 && cardTypes.Contains(CardHandler.GetCardWithId(x.Key).Type)).Sum(x => x.Value.Count);
        }


        /// <summary>
        /// Counts copies of cards that belong to an attachment group; TotalNonAttachableCount below
        /// counts the copies that do not.
        /// </summary>
        public int TotalAttachableCount
        {
            get
            {
                return
                    _cardsById.Where(
                        x => x.Value.Count > 0 && CardHandler.GetCardWithId(x.Key).AttachmentGroup != CardAttachmentGroup.None).
                               Sum(x => x.Value.Count);
            }
        }

        public int TotalNonAttachableCount
        {
            get
            {
                return
                    _cardsById.Where(
                        x => x.Value.Count > 0 && CardHandler.GetCardWithId(x.Key).AttachmentGroup == CardAttachmentGroup.None).
                               Sum(x => x.Value.Count);
            }
        }

        /// <summary>
        /// Throws ArgumentException when no copy is held. Otherwise it removes one copy, drops the
        /// entry at zero and returns the card.
        /// </summary>
        public Card RemoveCard(int cardId)
        {
            if (!OwnsCard(cardId))
                throw new ArgumentException(string.Format("Can't withdraw card {0}; player does not own card", cardId));
            _cardsById[cardId].Count--;

            if (_cardsById[cardId].Count <= 0)
            {
                _cardsById.Remove(cardId);
            }
            return CardHandler.GetCardWithId(cardId);
        }

        /// <summary>
        /// Removes at most the number held: with 5 held and a request for 8, it removes 5, deletes
        /// the entry and still returns the card.
        /// </summary>
        public Card RemoveCard(int cardId, int count)
        {
            if (!OwnsCard(cardId))
                throw new ArgumentException(string.Format("Can't withdraw card {0}; player does not own card", cardId));
            int cardCount = _cardsById[cardId].Count;
            _cardsById[cardId].Count -= Math.Min(cardCount, count);

            if (_cardsById[cardId].Count <= 0)
            {
                _cardsById.Remove(cardId);
            }
            return CardHandler.GetCardWithId(cardId);
        }


        /// <summary>
        /// Unlike the id overloads, this one reports a missing card by returning false instead of
        /// throwing.
        /// </summary>
        public bool RemoveCard(Card c)
        {
            if (!_cardsById.ContainsKey(c.ID) || _cardsById[c.ID].Count <= 0) return false;
            _cardsById[c.ID].Count--;

            if (_cardsById[c.ID].Count <= 0)
            {
                _cardsById.Remove(c.ID);
            }
            return true;
        }

        /// <summary>
        /// Ids without an entry are skipped. Removing more than is held deletes the entry: holding
        /// 2 with a load of 5 leaves -3, so the entry is removed.
        /// </summary>
        public void RemoveCardLoad(CardLoad cardLoad)
        {
            foreach (var pair in cardLoad.Load)
            {
                if (!_cardsById.ContainsKey(pair.Key)) continue;
                _cardsById[pair.Key].Count -= pair.Value;

                if (_cardsById[pair.Key].Count <= 0)
                {
                    _cardsById.Remove(pair.Key);

                }
            }
        }

        /// <summary>
        /// Missing ids get a fresh entry; each id's count grows by the load amount, and its
        /// received time is set to now.
        /// </summary>
        public void DepositCardLoad(CardLoad cardLoad)
        {
            foreach (var pair in cardLoad.Load)
            {
                if (!_cardsById.ContainsKey(pair.Key))
                    _cardsById.Add(pair.Key, new CardEntry());
                var cardEntry = _cardsById[pair.Key];
                cardEntry.Count += pair.Value;
                cardEntry.DateOfLastReceivedTicks = StarTime.Now.Ticks;
            }
        }

        /// <summary>
        /// Each card in the sequence adds one copy, so a card listed twice adds two.
        /// </summary>
        public void AddCards(IEnumerable<Card> cards)
        {
            foreach (var card in cards)
            {
                if (!_cardsById.ContainsKey(card.ID))
                    _cardsById.Add(card.ID, new CardEntry());
                var cardEntry = _cardsById[card.ID];
                cardEntry.Count += 1;
                cardEntry.DateOfLastReceivedTicks = StarTime.Now.Ticks;
            }
        }

        public void AddCard(Card c, int amount = 1)
        {
            AddCard(c.ID, amount);
        }

        public void AddCard(int cardId, int amount = 1)
        {
            if (!_cardsById.ContainsKey(cardId))
                _cardsById.Add(cardId, new CardEntry());
            var cardEntry = _cardsById[cardId];
            cardEntry.Count += amount;
            cardEntry.DateOfLastReceivedTicks = StarTime.Now.Ticks;
        }

        public int[] GetOwnedCardIds()
        {
            return _cardsById.Keys.ToArray();
        }

        /// <summary>
        /// Deletes the whole entry whatever its count.
        /// </summary>
        public void ClearCardsById(int cardId)
        {
            if (_cardsById.ContainsKey(cardId))
                _cardsById.Remove(cardId);
        }

        public int Minerals { get; set; }

        /// <summary>
        /// Requires both a breakdown definition on the card and at least one owned copy.
        /// </summary>
        public bool CanBreakDown(Card c)
        {
            return c.Breakdown != null && GetCardCount(c.ID) > 0;
        }

        /// <summary>
        /// Creates a string that lists owned cards by their ids.
        /// </summary>
        public override string ToString()
        {
            // Lists only owned cards, each followed by a comma, for example "CardInventory:
            // [3,7,]".
            string str = "CardInventory: [";
            foreach (var card in OwnedCards)
            {
                str += card.ID + ",";
            }
            str += "]";
            return str;
        }
	}
}
