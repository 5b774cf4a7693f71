using Photon.SocketServer.Rpc;
using Prosper;
using Starborne.Shared.Commons.Responses.Attributes;

namespace Starborne.Commons.Responses.Empires
{
    /// <summary>
    /// The station that is now its empire's capital, and whether the empire may still move it.
    /// </summary>
    [EventCode(EventCode.EmpireCapitalSet)]
    public class EmpireCapitalSetResponse : AEventResponse
    {
        [DataMember(Code = 52)]
        public int StationId { get; set; }

        [DataMember(Code = 123)]
        public bool IsChangeAllowed { get; set; }

        public EmpireCapitalSetResponse()
        {
        }
    }
}
