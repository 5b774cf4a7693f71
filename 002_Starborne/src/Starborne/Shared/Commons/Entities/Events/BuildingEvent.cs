using MongoDB.Bson.Serialization.Attributes;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.GamePieces.Structures.Buildings;
using Starborne.Commons.Events;

namespace Starborne.Shared.Commons.Entities.Events
{
    public class BuildingEvent : ATimedEntity<int>
    {
        [BsonElement("sId")]
        public int StationId { get; set; }

        /// <summary>
        /// The type of construction to be used. Can't be null.
        /// </summary>
        [ BsonElement( "cTp" ) ]
        public ConstructionType ConstructionType { get; private set; }

        /// <summary>
        /// The Card ID of the building being constructed. Can't be null.
        /// </summary>
        [ BsonElement( "bId" ) ]
        public int BuildingTypeId { get; set; }

        /// <summary>
        /// Looked up on each access, so the result is null when the station is gone and later parts
        /// return null.
        /// </summary>
        public Station Station => StationManager.WithId( StationId );

        public BuildingHandler BuildingHandler => Station?.BuildingHandler;

        public Building Building => BuildingHandler?.GetBuilding( BuildingTypeId );

        public ConstructionRequest ConstructionRequest => BuildingHandler?.CurrentConstruction;

        /// <summary>
        /// Only cancellable while more than one minute remains.
        /// </summary>
        [ BsonIgnore ]
        public bool IsCancellable => TimeLeft > System.TimeSpan.FromMinutes( 1 );
    }
}
