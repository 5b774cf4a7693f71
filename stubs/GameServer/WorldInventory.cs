// Part of the game-server stand-in: the inventory, card and profile requests its World answers.
// The player's prestige and cards are kept on a player object of the world's own; a card is
// crafted for its prestige cost and broken down for what its Breakdown gives, by the library's
// own Player and profit receivers, with the card rules the process has loaded (CardHandler).
// A profile is answered with the player's id and no achievements.
using System.Collections.Generic;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.Inventory;
using Starborne.Achievements;
using Starborne.Commons.Networking;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// Holds the player's prestige and cards.
		/// </summary>
		private readonly Player _cardHolder = new Player();

		public int Prestige
		{
			get { return _cardHolder.Prestige; }
			set { _cardHolder.Prestige = value; }
		}

		public CardInventory Cards
		{
			get { return _cardHolder.Inventory; }
		}

		/// <summary>
		/// The inventory panels' requests; null for an operation the stand-in does not keep.
		/// </summary>
		private IEnumerable<Answer> AnswerInventory(Session session, OperationCode code, Dictionary<byte, object> parameters)
		{
			switch (code)
			{
				case OperationCode.CraftCard:
					return new[] { CraftCard(parameters) };
				case OperationCode.BreakDownCard:
					return new[] { BreakDownCard(parameters) };
				case OperationCode.GetPlayerProfile:
					return new[] { new Answer(code)
						.With(ParameterCode.Id, (short)GetNumber(parameters, ParameterCode.Id))
						.With(ParameterCode.PlayerAchievements, new PlayerAchievement[0]) };
				default:
					return null;
			}
		}

		private Answer CraftCard(Dictionary<byte, object> parameters)
		{
			var card = CardHandler.GetCardWithId(GetNumber(parameters, ParameterCode.CardReference));
			if (card == null)
			{
				return new Answer(OperationCode.CraftCard, ResponseCode.Failure, "No such card.");
			}
			if (!_cardHolder.CraftCard(card))
			{
				return new Answer(OperationCode.CraftCard, ResponseCode.Failure, "Not enough prestige to craft this card.");
			}
			return new Answer(OperationCode.CraftCard).With(ParameterCode.CARD_ID, card.ID);
		}

		/// <summary>
		/// A resource breakdown goes to the station named, which must be the player's capital.
		/// </summary>
		private Answer BreakDownCard(Dictionary<byte, object> parameters)
		{
			var card = CardHandler.GetCardWithId(GetNumber(parameters, ParameterCode.CardReference));
			if (card == null || !Cards.CanBreakDown(card))
			{
				return new Answer(OperationCode.BreakDownCard, ResponseCode.Failure, "The player has no such card to break down.");
			}

			var answer = new Answer(OperationCode.BreakDownCard).With(ParameterCode.CARD_ID, card.ID);
			if (card.Breakdown is PrestigeGiver)
			{
				_cardHolder.BreakDown(card, new PrestigeReceiver(_cardHolder));
			}
			else if (card.Breakdown is MercenaryGiver)
			{
				_cardHolder.BreakDown(card, new MercenaryReceiver(_cardHolder));
			}
			else
			{
				if (!IsNumber(parameters, ParameterCode.StationReference) || GetNumber(parameters, ParameterCode.StationReference) != StationId)
				{
					return new Answer(OperationCode.BreakDownCard, ResponseCode.Failure, "Name a station of yours to receive the resources.");
				}
				var station = NewStation();
				_cardHolder.BreakDown(card, new ResourceReceiver(station));
				StationResources = station.ResourceHandler.ResourcesLastUpdated;
				answer.With(ParameterCode.DATA_1, StationId);
			}
			return answer;
		}
	}
}
