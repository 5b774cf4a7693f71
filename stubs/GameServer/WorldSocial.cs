// Part of the game-server stand-in: the alliance, mail and report, and ranking and achievement requests its World answers.
using System.Collections.Generic;
using Prosper;
using Starborne.Commons.Networking;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// The social panels' requests; null for an operation the stand-in does not keep.
		/// </summary>
		private IEnumerable<Answer> AnswerSocial(Session session, OperationCode code, Dictionary<byte, object> parameters)
		{
			switch (code)
			{
				default:
					return null;
			}
		}
	}
}
