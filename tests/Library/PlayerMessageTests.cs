/*
 * Round-trips a private message through PlayerMessage's byte form and checks that the text,
 * sender, target and sent time come back unchanged. The handler is assigned to PlayerManager
 * before the message is built, with Ann as sender id 4.
 */
using System.Collections.Generic;
using Prosper;
using Prosper.Messages;
using Xunit;

namespace Tests.Library
{
	public class PlayerMessageTests
	{
		/// <summary>The players a message's sender is looked up among.</summary>
		private class Players : IPlayerHandler
		{
			private readonly Player _ann = new Player("Ann") { Id = 4 };

			public Player Me => _ann;
			public Player Number(short id) => id == _ann.Id ? _ann : null;
			public Player Named(string playerName) => playerName == _ann.Name ? _ann : null;
			public IEnumerable<Player> AllPlayers => new[] { _ann };
		}

		[Fact]
		public void PrivateMessageKeepsItsTextTargetAndSentTimeOverTheWire()
		{
			PlayerManager.AssignHandler(new Players());
			// Sender 4 is Ann; target 9 matches no known player, yet it still comes back as sent.
			var message = new PlayerMessage(PlayerMessageType.Private, "meet at 3,4", 4, 9);

			var bytes = PlayerMessage.ToBytes(message);
			var received = (PlayerMessage)PlayerMessage.FromBytes(bytes);

			Assert.Equal("meet at 3,4", received.Message);
			Assert.Equal(4, received.SenderID);
			Assert.Equal(9, received.TargetID);
			Assert.Equal(message.Sent, received.Sent);
		}
	}
}
