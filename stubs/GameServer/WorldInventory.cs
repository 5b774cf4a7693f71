// Part of the game-server stand-in: the inventory, card, cache and profile requests its World answers.
using System.Collections.Generic;
using Prosper;
using Starborne.Commons.Networking;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// The inventory panels' requests; null for an operation the stand-in does not keep.
		/// </summary>
		private IEnumerable<Answer> AnswerInventory(Session session, OperationCode code, Dictionary<byte, object> parameters)
		{
			switch (code)
			{
				default:
					return null;
			}
		}
	}
}
