using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.ClientObjects.Rankings;
using Prosper.Commons.Entities.Messages;
using Prosper.Messages;
using Starborne.Commons.ClientObjects.Rankings;
using Starborne.Commons.Rankings;
using Xunit;

namespace Tests.Library
{
	public class MessageAndRankingTests
	{
		private static T RoundTrip<T>(T value)
		{
			return (T)AObject.FromBytes(AObject.ToBytes(value));
		}

		private static EmpireRanking Ranking(int empireId, int rank, int points)
		{
			return new EmpireRanking { Id = empireId, Rank = rank, ValuesByCategory = { { RankingCategory.Points, points }, { RankingCategory.Loot, rank * 10 } } };
		}

		[Fact]
		public void RankingsPageKeepsItsRowsInOrderOverTheWire()
		{
			var packet = new RankingsPacket
			{
				RankingType = RankingType.EmpiresTotal,
				RankingCategory = RankingCategory.Points,
				Page = 2,
				PagesTotal = 5,
				Items = new ARanking[] { Ranking(40, 11, 900), Ranking(7, 12, 650), Ranking(23, 13, 80) }
			};

			var received = RoundTrip(packet);

			var rows = received.Items.Cast<EmpireRanking>().ToArray();
			Assert.Equal(new[] { 40, 7, 23 }, rows.Select(r => r.EmpireId));
			Assert.Equal(new[] { 11, 12, 13 }, rows.Select(r => r.Rank));
			Assert.Equal(new[] { 900, 650, 80 }, rows.Select(r => r.Points));
			Assert.Equal(120, rows[1].ValuesByCategory[RankingCategory.Loot]);
			Assert.Equal(0, new EmpireRanking().Points);
		}

		[Fact]
		public void MailAndItsInboxHeaderSurviveTheWire()
		{
			var mail = new MailMessage { Id = 31, Title = "Supplies", SenderName = "Vega", Content = "Ten freighters at dawn.", TimeCreated = new DateTime(2026, 3, 1, 8, 0, 0) };

			var received = RoundTrip<AbstractMessage>(mail);

			var receivedMail = Assert.IsType<MailMessage>(received);
			Assert.Equal(31, receivedMail.Id);
			Assert.Equal("Ten freighters at dawn.", receivedMail.Content);
			Assert.Equal(mail.TimeCreated, receivedMail.TimeCreated);
			Assert.Equal(MessageType.Mail, receivedMail.Type);

			var header = RoundTrip(MessageHeader.GetHeaderForRecipient(receivedMail));
			Assert.Equal(31, header.Id);
			Assert.Equal("Supplies", header.Title);
			Assert.Equal("Vega", header.SenderName);
			Assert.Equal(MessageType.Mail, header.Type);
			Assert.False(header.Read);
		}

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
