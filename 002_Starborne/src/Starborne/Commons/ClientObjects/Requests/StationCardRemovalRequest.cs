/*
 * Names a card to remove from a station. The constructor records the station ID and the card found
 * in slotIndex at that moment. On each read, Station looks the station up again by ID through
 * StationManager.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes.Cards;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;

namespace Starborne.Commons.ClientObjects.Requests {
    public class StationCardRemovalRequest {
        [BsonElement("sId")]
        public readonly int StationId;
        [BsonElement("cId")]
        public readonly AttachedCard AttachedCard;

        public StationCardRemovalRequest(Station station, int slotIndex) {
            StationId = station.Id;
            AttachedCard = station.Cards.GetCardInSlot(slotIndex);
        }

        public Station Station {
            get { return StationManager.WithId(StationId); }
        }
    }
}
