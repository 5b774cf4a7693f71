/*
 * Keeps a collection of cards as a map from card ID to copy count, stored in BSON under "c" as an
 * array of [id, count] pairs. Adding and removing change the count and drop an entry when it
 * reaches zero, so the map holds only positive counts. Cards and AllCards turn the IDs back into
 * Card objects through CardHandler each time they are enumerated.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Prosper.Attributes.Cards;
using System.Collections.Generic;

namespace Starborne.Commons.Events.Movers
{
    public class CardLoad
    {
        /// <summary>
        /// Backing map, ignored by BSON because the Load property is what gets stored.
        /// </summary>
        [BsonIgnore]
        private Dictionary<int, int> _load;
        [BsonElement("c")]
        [BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        public Dictionary<int, int> Load
        {
            get
            {
                // Created on first access, so a document without "c", or a null passed to the
                // setter, still gives an empty map.
                if (_load == null) _load = new Dictionary<int, int>();

                return _load;
            }
            set
            {
                _load = value;
            }
        }


        [BsonIgnore]
        public IEnumerable<Card> Cards
        {
            get
            {
                foreach (var cardEntry in Load.Keys)
                {
                    yield return CardHandler.GetCardWithId(cardEntry);
                }
            }
        }


        [BsonIgnore]
        public IEnumerable<Card> AllCards
        {
            get
            {
                foreach (var cardEntry in Load)
                {
                    // Yields one Card per copy, so an entry 7→3 produces the card with ID 7 three
                    // times.
                    for (int i = 0; i < cardEntry.Value; i++)
                    {
                        yield return CardHandler.GetCardWithId(cardEntry.Key);
                    }                    
                }
            }
        }


        public void AddCard(Card card)
        {
            AddCardByID(card.ID);
        }

        public void AddCardByID(int cardID)
        {
            if (!Load.ContainsKey(cardID))
            {
                Load.Add(cardID, 0);
            }

            // The first add of ID 7 creates 7→0 and then raises it to 7→1; a second add gives 7→2.
            Load[cardID]++;
        }

        public void RemoveCard(Card card)
        {
            RemoveCardByID(card.ID);
        }

        public void RemoveCardByID(int cardID)
        {
            if (Load.ContainsKey(cardID))
            {
                Load[cardID]--;
                // An absent ID is ignored; at 7→1 a removal deletes the key instead of keeping
                // 7→0, so Cards never yields an ID with no copies.
                if (Load[cardID] <= 0)
                {
                    Load.Remove(cardID);
                }
            }
        }
    }
}
