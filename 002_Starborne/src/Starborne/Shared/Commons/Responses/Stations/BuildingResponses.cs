/*
 * Event payloads announcing changes to building events and construction requests. Each class is
 * tagged with its EventCode and wraps one object under a DataMember code. The three BuildingEvent
 * responses share code 125 and differ only in their event code, while the two ConstructionRequest
 * responses share code 46. The constructors store the passed object by reference, and the
 * parameterless ones leave it null.
 */
using Photon.SocketServer.Rpc;
using Prosper;
using Prosper.ClientObjects.Requests;
using Starborne.Commons.Responses;
using Starborne.Shared.Commons.Entities.Events;
using Starborne.Shared.Commons.Responses.Attributes;

namespace Starborne.Shared.Commons.Responses.Stations
{
    [EventCode(EventCode.BuildingEventAdded)]
    public class BuildingEventAddedResponse : AEventResponse
    {
        public BuildingEventAddedResponse() { }

        public BuildingEventAddedResponse(BuildingEvent buildEvent)
        {
            BuildingEvent = buildEvent;
        }

        [DataMember(Code = 125)]
        public BuildingEvent BuildingEvent { get; set; }
    }

    [EventCode(EventCode.BuildingEventUpdated)]
    public class BuildingEventUpdatedResponse : AEventResponse
    {
        public BuildingEventUpdatedResponse() { }

        public BuildingEventUpdatedResponse(BuildingEvent buildEvent)
        {
            BuildingEvent = buildEvent;
        }

        [DataMember(Code = 125)]
        public BuildingEvent BuildingEvent { get; set; }
    }

    [ EventCode( EventCode.BuildingEventRemoved ) ]
    public class BuildingEventRemovedResponse: AEventResponse
    {
        public BuildingEventRemovedResponse() { }

        public BuildingEventRemovedResponse(BuildingEvent buildEvent)
        {
            // Removal sends the whole event rather than just its id.
            BuildingEvent = buildEvent;
        }

        [DataMember(Code = 125)]
        public BuildingEvent BuildingEvent { get; set; }
    }

    [EventCode(EventCode.ConstructionRequestAdded)]
    public class ConstructionRequestAddedResponse : AEventResponse
    {
        public ConstructionRequestAddedResponse() { }

        public ConstructionRequestAddedResponse(ConstructionRequest request)
        {
            // The request is stored as given, and a null request is not rejected.
            ConstructionRequest = request;
        }

        [DataMember(Code = 46)]
        public ConstructionRequest ConstructionRequest { get; set; }
    }

    [EventCode(EventCode.ConstructionRequestRemoved)]
    public class ConstructionRequestRemovedResponse : AEventResponse
    {
        public ConstructionRequestRemovedResponse() { }

        public ConstructionRequestRemovedResponse(ConstructionRequest request)
        {
            ConstructionRequest = request;
        }

        [DataMember(Code = 46)]
        public ConstructionRequest ConstructionRequest { get; set; }
    }
}
