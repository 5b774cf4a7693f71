/*
 * Stores the fleet id and the card found in the given slot when the request is built; the slot
 * index itself is not kept, and Fleet is looked up again on every read.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Entities;

namespace Starborne.Commons.ClientObjects.Requests
{
    public class FleetCardRemovalRequest
    {
        [BsonElement("fId")]
        public readonly int FleetId;

        [BsonElement("cId")]
        public readonly AttachedCard AttachedCard;

        public FleetCardRemovalRequest(Fleet fleet, int slotIndex)
        {
            FleetId = fleet.Id;
            AttachedCard = fleet.Cards.GetCardInSlot(slotIndex);
        }
        public Fleet Fleet => FleetManager.WithId(FleetId);
    }
}
