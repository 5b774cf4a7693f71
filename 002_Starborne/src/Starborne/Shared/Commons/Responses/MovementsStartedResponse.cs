using Starborne.Commons.Events;
using Starborne.Commons.Responses;
using Starborne.Shared.Commons.Responses.Attributes;

namespace Starborne.Shared.Commons.Responses
{
    using Photon.SocketServer;
    using Photon.SocketServer.Rpc;

    /// <summary>
    /// Event response that is sent when new movements are started.
    /// </summary>
    [EventCode(Prosper.EventCode.MovementsStarted)]
    public class MovementsStartedResponse : AEventResponse
    {
        /// <summary>
        /// New movements that have been started.
        /// </summary>
        [DataMember(Code = 125)]
        public MovementEvent[] Movements { get; set; }

        /// <summary>
        /// The empty constructor lets the response be built before Movements is set.
        /// </summary>
        public MovementsStartedResponse() { }
        /// <summary>
        /// params allows passing one or many movements; the array is used as given.
        /// </summary>
        public MovementsStartedResponse(params MovementEvent[] movements)
        {
            Movements = movements;
        }
    }
}
