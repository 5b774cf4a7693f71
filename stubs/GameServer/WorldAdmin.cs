// Part of the game-server stand-in: the game master's admin and debug requests its World answers.
using System.Collections.Generic;
using Prosper;
using Starborne.Commons.Networking;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// The admin panel's and admin menus' requests; null for an operation the stand-in does not keep.
		/// </summary>
		private IEnumerable<Answer> AnswerAdmin(Session session, OperationCode code, Dictionary<byte, object> parameters)
		{
			switch (code)
			{
				default:
					return null;
			}
		}
	}
}
