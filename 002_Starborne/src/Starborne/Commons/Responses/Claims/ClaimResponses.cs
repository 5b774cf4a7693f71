using Photon.SocketServer.Rpc;
using Prosper;
using Prosper.Commons.Entities;
using Starborne.Shared.Commons.Responses.Attributes;

namespace Starborne.Commons.Responses.Claims
{
    /// <summary>
    /// Claim providers gone and new; removals are applied before additions.
    /// </summary>
    [EventCode(EventCode.ClaimProvidersUpdated)]
    public class ClaimProvidersUpdatedResponse : AEventResponse
    {
        [DataMember(Code = 78)]
        public ClaimProvider[] ClaimProvidersRemoved { get; set; }

        [DataMember(Code = 79)]
        public ClaimProvider[] ClaimProvidersAdded { get; set; }

        public ClaimProvidersUpdatedResponse()
        {
        }
    }

    /// <summary>
    /// One player's claim on one hex dropped (IsDropped) or taken up again.
    /// </summary>
    [EventCode(EventCode.ClaimUpdated)]
    public class ClaimUpdatedResponse : AEventResponse
    {
        [DataMember(Code = 44)]
        public HexIndex Position { get; set; }

        [DataMember(Code = 7)]
        public short PlayerId { get; set; }

        [DataMember(Code = 80)]
        public bool IsDropped { get; set; }

        public ClaimUpdatedResponse()
        {
        }
    }
}
