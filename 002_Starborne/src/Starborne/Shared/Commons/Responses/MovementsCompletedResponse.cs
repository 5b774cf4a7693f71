namespace Starborne.Shared.Commons.Responses
{
    using System.Linq;
    using Shared.Commons.Responses.Attributes;
    using Starborne.Commons.Events;
    using Starborne.Commons.Responses;
    using Photon.SocketServer;
    using Photon.SocketServer.Rpc;

    /// <summary>
    /// Event response that is sent when movements have been completed.
    /// </summary>
    [EventCode(Prosper.EventCode.MovementCompleted)]
    public class MovementsCompletedResponse : AEventResponse
    {

        /// <summary>
        /// IDs of movements that have been completed.
        /// </summary>
        [DataMember(Code = 92)]
        public int[] MovementIds { get; set; }

        /// <summary>
        /// The empty constructor leaves MovementIds null.
        /// </summary>
        public MovementsCompletedResponse() { }
        public MovementsCompletedResponse(params MovementEvent[] movements)
        {
            // Keeps the order of the movements passed in.
            MovementIds = movements.Select(x => x.Id).ToArray();
        }
    }
}
