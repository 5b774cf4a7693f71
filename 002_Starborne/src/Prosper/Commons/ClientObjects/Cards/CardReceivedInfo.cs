/*
 * Records which cards a player received, as a map from card id to count. The two-argument
 * constructor keeps the caller's dictionary object itself. The id-and-count form builds a
 * one-entry map with a count of 1 by default. The empty constructor leaves the map null.
 */
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Prosper.Commons.ClientObjects.Cards
{
    public class CardReceivedInfo : AObject
    {
        public short PlayerId { get; private set; }
        public Dictionary<int, int> CardCountById { get; private set; }

        public CardReceivedInfo()
        {
        }

        public CardReceivedInfo(short playerId, Dictionary<int, int> cardCountById)
        {
            PlayerId = playerId;
            CardCountById = cardCountById;
        }

        public CardReceivedInfo(short playerId, int cardId, int count = 1)
        {
            PlayerId = playerId;
            CardCountById = new Dictionary<int, int>();
            CardCountById.Add(cardId, count);
        }
    }
}
