/*
 * Stores a fleet and card pairing as two ids for serialization, and looks up the current Fleet and
 * Card through FleetManager and CardHandler again on every property read.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Entities;

namespace Starborne.Commons.ClientObjects.Requests
{
    public class FleetCardAssignmentRequest
    {
        [BsonElement("sId")]
        public readonly int FleetId;

        [BsonElement("cId")]
        public readonly int CardId;

        public FleetCardAssignmentRequest(Fleet fleet, Card card)
        {
            FleetId = fleet.Id;
            CardId = card.ID;
        }

        public Fleet Fleet => FleetManager.WithId(FleetId);

        public Card Card => CardHandler.GetCardWithId(CardId);
    }
}
