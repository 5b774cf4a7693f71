/*
 * Describes a fleet to form at a station from a unit type, an amount and an optional name, and
 * keeps only the station's id in storage.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;

namespace Starborne.Commons.ClientObjects.Requests
{
    public class FleetRequest
    {
        [BsonElement("sId")]
        public int StationId { get; set; }

        [BsonElement("n")]
        public string Name { get; set; }

        [BsonElement("ut")]
        public UnitType UnitType { get; set; }

        [BsonElement("a")]
        public int Amount { get; set; }

        /// <summary>
        /// When left out, Amount is 0 and Name is null.
        /// </summary>
        public FleetRequest(Station station, UnitType type, int amount = 0, string name = null)
        {
            StationId = station.Id;
            Name = name;
            UnitType = type;
            Amount = amount;
        }

        [BsonIgnore]
        public Station Station => StationManager.WithId(StationId);
    }
}
