/*
 * Builds the outpost-removal event payload, carrying removed outpost ids under data code 72; both
 * non-empty constructors reduce outposts to a duplicate-free id array.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Photon.SocketServer.Rpc;
using Prosper.Entities.Outposts;
using Starborne.Shared.Commons.Responses.Attributes;

namespace Starborne.Commons.Responses.Outposts
{
	[EventCode(EventCode.OutpostsRemoved)]
	public class OutpostsRemovedResponse
		: AEventResponse
	{
		[DataMember(Code = (byte) 72)]
		public int[] OutpostIds { get; set; }

		public OutpostsRemovedResponse()
		{
		}

		public OutpostsRemovedResponse(params Outpost[] outposts)
			: this(outposts.AsEnumerable())
		{
		}

		public OutpostsRemovedResponse(IEnumerable<Outpost> outposts)
		{
			// Repeated outposts collapse to one id, so ids 4, 7, 4 yield two entries, 4 and 7.
			OutpostIds = outposts.Select(x => x.Id).Distinct().ToArray();
		}
	}
}
