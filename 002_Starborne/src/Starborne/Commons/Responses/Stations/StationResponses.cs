using System;
using System.Collections.Generic;
using Photon.SocketServer.Rpc;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Entities.Stations;
using Starborne.Shared.Commons.Responses.Attributes;

namespace Starborne.Commons.Responses.Stations
{
    /// <summary>
    /// Stations that became known to the client, sent whole under data code 51.
    /// </summary>
    [EventCode(EventCode.StationsAdded)]
    public class StationsAddedResponse : AEventResponse
    {
        [DataMember(Code = 51)]
        public Station[] Stations { get; set; }

        public StationsAddedResponse()
        {
        }
    }

    /// <summary>
    /// Removed station ids, each mapped to whether the station exploded (was destroyed) rather
    /// than only leaving the client's view.
    /// </summary>
    [EventCode(EventCode.StationsRemoved)]
    public class StationsRemovedResponse : AEventResponse
    {
        [DataMember(Code = 63)]
        public Dictionary<int, bool> StationIdsWithExplosionProperty { get; set; }

        public StationsRemovedResponse()
        {
        }
    }

    [EventCode(EventCode.StationUpgraded)]
    public class StationLevelUpdatedResponse : AEventResponse
    {
        [DataMember(Code = 52)]
        public int StationId { get; set; }

        [DataMember(Code = 55)]
        public int Level { get; set; }

        public StationLevelUpdatedResponse()
        {
        }
    }

    /// <summary>
    /// The station's whole resource store, which replaces the client's copy.
    /// </summary>
    [EventCode(EventCode.StationResourcesUpdated)]
    public class StationResourcesUpdatedResponse : AEventResponse
    {
        [DataMember(Code = 52)]
        public int StationId { get; set; }

        [DataMember(Code = 60)]
        public DynamicResource Resources { get; set; }

        public StationResourcesUpdatedResponse()
        {
        }

        public StationResourcesUpdatedResponse(Station station, DynamicResource resources)
        {
            StationId = station.Id;
            Resources = resources;
        }
    }

    /// <summary>
    /// Building levels keyed by building type id; types not listed keep their level.
    /// </summary>
    [EventCode(EventCode.BuildingConstructed)]
    public class StationBuildingsUpdatedResponse : AEventResponse
    {
        [DataMember(Code = 52)]
        public int StationId { get; set; }

        [DataMember(Code = 65)]
        public Dictionary<int, int> BuildingLevelsById { get; set; }

        public StationBuildingsUpdatedResponse()
        {
        }
    }

    /// <summary>
    /// Carries only the start time of the production at the head of the station's queue.
    /// </summary>
    [EventCode(EventCode.UnitProductionStarted)]
    public class UnitProductionStartedResponse : AEventResponse
    {
        [DataMember(Code = 52)]
        public int StationId { get; set; }

        [DataMember(Code = 126)]
        public DateTime StartTime { get; set; }

        public UnitProductionStartedResponse()
        {
        }
    }

    /// <summary>
    /// The card and the slot it went into (AttachedCard.Index).
    /// </summary>
    [EventCode(EventCode.StationCardAdded)]
    public class StationCardAssignedResponse : AEventResponse
    {
        [DataMember(Code = 52)]
        public int StationId { get; set; }

        [DataMember(Code = 117)]
        public AttachedCard Card { get; set; }

        public StationCardAssignedResponse()
        {
        }
    }

    [EventCode(EventCode.StationCardRemoved)]
    public class StationCardRemovedResponse : AEventResponse
    {
        [DataMember(Code = 52)]
        public int StationId { get; set; }

        [DataMember(Code = 117)]
        public AttachedCard Card { get; set; }

        public StationCardRemovedResponse()
        {
        }
    }
}
