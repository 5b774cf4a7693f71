/*
 * Records which card goes into which slot of which station, as plain ids and an index; Station and
 * Card are looked up again on every read.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;

namespace Starborne.Commons.ClientObjects.Requests
{
    public class StationCardAssignmentRequest
    {
        [BsonElement("sId")]
        public readonly int StationId;

        [BsonElement("cId")]
        public readonly int CardId;

        [BsonElement("slt")]
        public readonly int SlotIndex;

        public StationCardAssignmentRequest(Station station, Card card, int slotIndex)
        {
            StationId = station.Id;
            CardId = card.ID;
            SlotIndex = slotIndex;
        }
        
        public Station Station => StationManager.WithId(StationId);

        public Card Card => CardHandler.GetCardWithId(CardId);

        /// <summary>
        /// Looks up the station again, so this shows what is in the slot at read time, not when the
        /// request was made.
        /// </summary>
        public AttachedCard CardInSlot => Station.Cards.GetCardInSlot(SlotIndex);
    }
}
