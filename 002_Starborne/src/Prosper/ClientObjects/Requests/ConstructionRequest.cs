using System;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.Commons;
using Starborne.Commons.Events;
using Starborne.GameRules.Structures;
using Prosper.Attributes;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.GamePieces.Structures.Buildings;
using Starborne.Shared.Commons.Entities.Events;
using Attrib = Prosper.Attrib;

namespace Prosper.ClientObjects.Requests
{
    /// <summary>
    /// A queued build or upgrade on a station; the station and building are looked up by id on each
    /// use.
    /// </summary>
    public class ConstructionRequest : AObject
    {
        [BsonElement("_sId")]
        public int StationId { get; private set; }
        [BsonElement("_bId")]
        public int BuildingTypeId { get; private set; }
        [BsonElement("_ct")]
        public ConstructionType ConstructionType { get; private set; }
        [BsonElement("_c")]
        public DynamicResource Cost { get; private set; }
        [BsonElement("_dt")]
        public DateTime DateRequested { get; private set; }

        /// <summary>
        /// For the serializer, which fills the members from the document (the constructors below
        /// take a Station, which is not stored).
        /// </summary>
        public ConstructionRequest()
        {
        }

        public ConstructionRequest(Station station, ConstructionType constructionType, BuildingType buildingType, DynamicResource cost)
            : this(station, constructionType, (int)buildingType, cost)
        {
        }

        public ConstructionRequest(Station station, ConstructionType constructionType, int buildingTypeId, DynamicResource cost)
        {
            StationId = station.Id;
            BuildingTypeId = buildingTypeId;
            ConstructionType = constructionType;
            Cost = cost;

            DateRequested = StarTime.Now;
        }

        public Station Station { get { return StationManager.WithId(StationId); } }
        public BuildingDefinition BuildingDefinition { get { return BuildingRules.GetDefinition(BuildingTypeId); } }
        /// <summary>
        /// Position of this request in the station's construction queue, or -1 if it is not queued.
        /// </summary>
        public int SlotIndex { get { return Station.BuildingHandler.ConstructionQueue.IndexOf(this); } }

        /// <summary>
        /// Only level upgrades are refunded, at half the cost, e.g. a cost of 100 refunds 50; other
        /// types refund nothing.
        /// </summary>
        public DynamicResource Refund
        {
            get
            {
                if (ConstructionType == ConstructionType.UPGRADE_LEVEL)
                    return Cost / 2d;
                return DynamicResource.None;
            }
        }

        public BuildingType BuildingType
        {
            get { return (BuildingType)BuildingTypeId; }
        }

        public override string ToString()
        {
            return string.Format("{0}: {1} {2}", Station.Name, ConstructionType, BuildingDefinition.Name);
        }

        /// <summary>
        /// Counts as completable only while it is building and under five minutes remain.
        /// </summary>
        public bool CanBeCompleted()
        {
            return IsBeingBuilt && BuildingHandler.Event.TimeLeft < TimeSpan.FromMinutes(5);
        }

        /// <summary>
        /// Checks whether or not this request can be rushed. Requires the builder's discount card (provided as parameter), and checks that the construction is not already close to completion.
        /// </summary>
        /// <param name="card">The target builder card</param>
        public bool IsRushableWith(Card card)
        {
            if (card?.Effects.FirstOrDefault(effect => effect.TargetAttribute == Attrib.BUILDER_CONSTRUCTION_TIME_REDUCTION) == null)
                return false;

            if (CanBeCompleted())
                return false;

            return true;
        }

        #region Building Properties

        private BuildingHandler BuildingHandler { get { return Station.BuildingHandler; } }
        /// <summary>
        /// Only the current construction has an event; queued requests get null and fall back to
        /// defaults below.
        /// </summary>
        private BuildingEvent Event { get { return IsCurrent ? BuildingHandler.Event : null; } }
        public bool IsCurrent { get { return BuildingHandler.CurrentConstruction == this; } }
        public bool IsBeingBuilt { get { return Event?.IsDone == false; } }
        /// <summary>
        /// With no event, a queued request can always be cancelled.
        /// </summary>
        public bool IsCancellable { get { return Event?.IsCancellable ?? true; } }

        /// <summary>
        /// The displayed total building time for this
        /// </summary>
        public TimeSpan TotalDuration { get { return Event?.TotalDuration ?? BuildingHandler.GetConstructionTimeOf(this); } }
        /// <summary>
        /// The progress towards completion of this building, on a scale of 0 to 1
        /// </summary>
        public float Progress { get { return Event?.Progress ?? 0f; } }
        /// <summary>
        /// The currently remaining time left in the construction event
        /// </summary>
        public TimeSpan TimeLeft { get { return Event?.TimeLeft ?? TotalDuration; } }

        #endregion
    }
}
