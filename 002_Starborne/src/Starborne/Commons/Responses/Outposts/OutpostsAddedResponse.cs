using Photon.SocketServer.Rpc;
using Prosper;
using Prosper.Entities.Outposts;
using Starborne.Shared.Commons.Responses.Attributes;

namespace Starborne.Commons.Responses.Outposts
{
	/// <summary>
	/// Outposts that became known to the client, sent whole; a known id replaces the old copy.
	/// </summary>
	[EventCode(EventCode.OutpostAdded)]
	public class OutpostsAddedResponse
		: AEventResponse
	{
		[DataMember(Code = (byte) 71)]
		public Outpost[] Outposts { get; set; }

		public OutpostsAddedResponse()
		{
		}
	}
}
