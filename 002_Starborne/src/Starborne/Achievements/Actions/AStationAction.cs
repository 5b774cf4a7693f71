/*
 * Station actions persist StationId as sId, while Station is fetched lazily from StationManager
 * and never stored.
 */
namespace Starborne.Achievements.Actions {
    using MongoDB.Bson.Serialization.Attributes;
    using Prosper.Entities.Stations;
    using Prosper.GamePieces.Structures;

    public abstract class AStationAction : APlayerAction {
        /// <summary>
        /// ID of the station.
        /// </summary>
        [BsonElement("sId")] public int StationId { get; set; }
        [BsonIgnore] Station _station;

        /// <summary>
        /// A null result is looked up again on each read.
        /// </summary>
        [BsonIgnore] public Station Station => _station == null ? _station = StationManager.WithId(StationId) : _station;
    }
}
