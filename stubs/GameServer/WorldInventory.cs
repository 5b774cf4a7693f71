// Part of the game-server stand-in: the inventory, card and profile requests its World answers.
// The player's prestige and cards are kept on a player object of the world's own; a card is
// crafted for its prestige cost and broken down for what its Breakdown gives, by the library's
// own Player and profit receivers, with the card rules the process has loaded (CardHandler).
// A profile is answered with the player's id and the achievements the world has followed.
// The world also keeps the player's caches not yet opened (ReceiveCache): they are counted and
// listed by category, and opening or claiming one puts its cards and prestige with the player's.
// The stand-in keeps no loot tables, so a cache holds the cards it was given.
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.Inventory;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Entities.Caches.Claimed;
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
		/// The player's caches not yet opened, and the cards each holds by cache id.
		/// </summary>
		private readonly List<ACache> _caches = new List<ACache>();
		private readonly Dictionary<int, int[]> _cardsByCache = new Dictionary<int, int[]>();
		private int _nextCacheId = 1;

		public IEnumerable<ACache> Caches
		{
			get { return _caches; }
		}

		/// <summary>
		/// Gives the player a cache holding the cards named (an achievement cache with none named
		/// holds its own) and the prestige it carries; the player's clients hear of it.
		/// </summary>
		public ACache ReceiveCache(ACache cache, params int[] cardIds)
		{
			var achievement = cache as AchievementCache;
			cache.Id = _nextCacheId++;
			cache.OwnerId = PlayerId;
			cache.DateReceivedTicks = DateTime.UtcNow.Ticks;
			_caches.Add(cache);
			_cardsByCache[cache.Id] = cardIds.Length == 0 && achievement != null && achievement.CardIds != null ? achievement.CardIds.ToArray() : cardIds;
			Push(EventCode.CacheReceivedEvent, new Dictionary<ParameterCode, object> { { ParameterCode.ACacheId, cache.Id } }, PlayerId);
			return cache;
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
					var playerId = (short)GetNumber(parameters, ParameterCode.Id);
					return new[] { new Answer(code)
						.With(ParameterCode.Id, playerId)
						.With(ParameterCode.PlayerAchievements, AchievementsOf(playerId).Select(achievement => Fresh(achievement)).ToArray()) };
				case OperationCode.GetCacheCount:
					return new[] { new Answer(code).With(ParameterCode.Total, CachesOf(session, parameters).Count()) };
				case OperationCode.GetCaches:
					return new[] { new Answer(code).With(ParameterCode.Caches, CachesOf(session, parameters).Select(Copy).ToArray()) };
				case OperationCode.OpenCache:
				case OperationCode.ClaimCache:
					return new[] { OpenCache(session, code, GetNumber(parameters, ParameterCode.ACacheId)) };
				case OperationCode.AchievementCacheClaim:
					return new[] { OpenCache(session, code, GetNumber(parameters, ParameterCode.CacheClaimSlot)) };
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

		/// <summary>
		/// The session's player's caches of the category asked for; every cache kept is unclaimed.
		/// </summary>
		private IEnumerable<ACache> CachesOf(Session session, Dictionary<byte, object> parameters)
		{
			var category = (CacheCategory)GetNumber(parameters, ParameterCode.CacheCategory);
			return _caches.Where(cache => cache.OwnerId == session.PlayerId && (category == CacheCategory.Unclaimed || cache.Category == category));
		}

		/// <summary>
		/// A copy of one of the world's caches to answer with.
		/// </summary>
		private static ACache Copy(ACache cache)
		{
			var copy = cache.GetCopy();
			copy.Id = cache.Id;
			copy.Version = cache.Version;
			copy.OwnerId = cache.OwnerId;
			copy.DateReceivedTicks = cache.DateReceivedTicks;
			return copy;
		}

		/// <summary>
		/// Opens (or claims) a cache of the player's: it leaves the caches kept, its cards go into
		/// the player's inventory and its prestige to the player, and the answer carries what was
		/// in it; the client's player handler hears of the cards and prestige.
		/// </summary>
		private Answer OpenCache(Session session, OperationCode code, int cacheId)
		{
			var cache = _caches.FirstOrDefault(c => c.Id == cacheId && c.OwnerId == session.PlayerId);
			if (cache == null)
			{
				return new Answer(code, ResponseCode.Failure, "No such cache of yours.");
			}
			var cards = _cardsByCache[cacheId].Select(CardHandler.GetCardWithId).ToArray();
			if (cards.Any(card => card == null))
			{
				return new Answer(code, ResponseCode.Failure, "The cache holds a card the rules do not have.");
			}

			_caches.Remove(cache);
			_cardsByCache.Remove(cacheId);
			var prestige = PrestigeIn(cache);
			_cardHolder.Inventory.AddCards(cards);
			_cardHolder.AddPrestige(prestige);
			var claimed = cache.Category == CacheCategory.Achievement
				? (ClaimedCache)new ClaimedRewardCache(session.PlayerId, prestige, cards, new Dictionary<UnitType, short>(), 0, DynamicResource.None, 0)
				: new ClaimedEventCache(session.PlayerId, prestige, cards, new Dictionary<UnitType, short>(), 0, DynamicResource.None, 0);
			var answer = new Answer(code)
				.With(ParameterCode.ClaimedCache, claimed)
				.Raise(EventCode.ADD_CARDS, new Dictionary<ParameterCode, object> { { ParameterCode.CARD_ID, cards.Select(card => card.ID).ToArray() } });
			if (prestige > 0)
			{
				answer.Raise(EventCode.ADD_EMPIRE_TO_PRESTIGE, new Dictionary<ParameterCode, object> { { ParameterCode.OBJECT_ID, session.PlayerId }, { ParameterCode.PRESTIGE, prestige } });
			}
			return answer;
		}

		private static int PrestigeIn(ACache cache)
		{
			var achievement = cache as AchievementCache;
			var random = cache as RandomCache;
			var trade = cache as TradeCache;
			return achievement != null ? achievement.Prestige : random != null ? random.Prestige : trade != null ? trade.Prestige : 0;
		}
	}
}
