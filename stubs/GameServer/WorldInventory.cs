// Part of the game-server stand-in: the inventory, card and profile requests its World answers.
// The player's prestige and cards are kept on a player object of the world's own; a card is
// crafted for its prestige cost and broken down for what its Breakdown gives, by the library's
// own Player and profit receivers, with the card rules the process has loaded (CardHandler).
// A profile is answered with the player's id and the achievements the world has followed; the
// player sets its avatar to one of those on offer.
// The world also keeps the player's caches not yet opened (ReceiveCache): they are counted and
// listed by category, and opening or claiming one puts its cards and prestige with the player's
// (an opened cache is claimed, which the client hears).
// The stand-in keeps no loot tables, so a cache holds the cards it was given.
// A card of the player's is attached to a slot of one of the player's stations or fleets, where
// the holder's slots and rules let it go: it leaves the inventory, and removing it destroys it,
// as the client warns. A quest card that completes a fleet event of the player's is spent on it.
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.GameEvents;
using Prosper.Inventory;
using Starborne.Commons.Attributes.Cards;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Entities.Caches.Claimed;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses;
using Starborne.Commons.Responses.Stations;
using Starborne.Shared.Commons.Responses;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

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
		/// The cards attached to the player's stations and fleets, by holder id and slot.
		/// </summary>
		private readonly Dictionary<int, Dictionary<CardSlotIndex, AttachedCard>> _stationCards = new Dictionary<int, Dictionary<CardSlotIndex, AttachedCard>>();
		private readonly Dictionary<int, Dictionary<CardSlotIndex, AttachedCard>> _fleetCards = new Dictionary<int, Dictionary<CardSlotIndex, AttachedCard>>();

		/// <summary>
		/// The card attached to the station's slot, or null.
		/// </summary>
		public AttachedCard StationCardIn(int stationId, CardSlotIndex slot)
		{
			Dictionary<CardSlotIndex, AttachedCard> cards;
			AttachedCard card;
			return _stationCards.TryGetValue(stationId, out cards) && cards.TryGetValue(slot, out card) ? card : null;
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
					// Opening a cache claims it: the client hears that too.
					var opened = OpenCache(session, code, GetNumber(parameters, ParameterCode.ACacheId));
					return opened.ResponseCode != ResponseCode.OK ? new[] { opened }
						: new[] { opened, new Answer(OperationCode.ClaimCache).With(ParameterCode.ACacheId, GetNumber(parameters, ParameterCode.ACacheId)) };
				case OperationCode.ClaimCache:
					return new[] { OpenCache(session, code, GetNumber(parameters, ParameterCode.ACacheId)) };
				case OperationCode.AchievementCacheClaim:
					return new[] { OpenCache(session, code, GetNumber(parameters, ParameterCode.CacheClaimSlot)) };
				case OperationCode.AssignStationCard:
				case OperationCode.RemoveStationCard:
					var stationId = GetNumber(parameters, ParameterCode.StationId);
					var station = StationIds.Contains(stationId) ? NewStation(stationId) : null;
					return new[] { AttachCard(code, station == null ? null : station.Cards, CardsOf(_stationCards, stationId), parameters, (card, added) => added
						? (AEventResponse)new StationCardAssignedResponse { StationId = stationId, Card = card }
						: new StationCardRemovedResponse { StationId = stationId, Card = card }) };
				case OperationCode.AssignCardToFleet:
				case OperationCode.RemoveCardFromFleet:
					var fleetId = GetNumber(parameters, ParameterCode.FleetId);
					var fleet = FleetState(fleetId) != null ? NewFleet(fleetId) : null;
					return new[] { AttachCard(code, fleet == null ? null : fleet.Cards, CardsOf(_fleetCards, fleetId), parameters, null) };
				case OperationCode.AssignCardToFleetEvent:
					return new[] { CompleteWithCard(parameters) };
				case OperationCode.SetPlayerSetting:
					return new[] { SetAvatar(session, Get<string>(parameters, ParameterCode.AvatarImageId)) };
				default:
					return null;
			}
		}

		/// <summary>
		/// Gives the player one of the avatars it may use; its client hears of the new avatar.
		/// </summary>
		private Answer SetAvatar(Session session, string avatar)
		{
			if (session.PlayerId != PlayerId || avatar == null || !AvatarGroupIdByAssetId.ContainsKey(avatar))
			{
				return new Answer(OperationCode.SetPlayerSetting, ResponseCode.Failure, "No such avatar of yours.");
			}
			AvatarImageId = avatar;
			return new Answer(OperationCode.SetPlayerSetting).Raise(new PlayerAvatarUpdatedResponse(NewPlayer()));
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

		/// <summary>
		/// The cards the world keeps attached to one of the player's stations, on a copy of it.
		/// </summary>
		private void AttachKeptCards(Prosper.Entities.Stations.Station station)
		{
			foreach (var pair in CardsOf(_stationCards, station.Id))
			{
				station.AttachedCardsBySlot[pair.Key] = pair.Value;
			}
		}

		/// <summary>
		/// The cards kept for a station or fleet, by slot; an empty set for one that has none yet.
		/// </summary>
		private static Dictionary<CardSlotIndex, AttachedCard> CardsOf(Dictionary<int, Dictionary<CardSlotIndex, AttachedCard>> kept, int holderId)
		{
			Dictionary<CardSlotIndex, AttachedCard> cards;
			if (!kept.TryGetValue(holderId, out cards))
			{
				cards = new Dictionary<CardSlotIndex, AttachedCard>();
				kept.Add(holderId, cards);
			}
			return cards;
		}

		/// <summary>
		/// Attaches a card of the player's to the slot of a holder of the player's (a station or a
		/// fleet, null when it isn't theirs), or removes and destroys the card in that slot. The
		/// holder's own container, filled with the cards kept for it, checks the slot and the card.
		/// A station hears of it through its typed event (the card, and whether it was added), a
		/// fleet through its card events.
		/// </summary>
		private Answer AttachCard(OperationCode code, ACardContainer container, Dictionary<CardSlotIndex, AttachedCard> kept, Dictionary<byte, object> parameters, Func<AttachedCard, bool, AEventResponse> stationEvent)
		{
			if (container == null)
			{
				return new Answer(code, ResponseCode.Failure, "No such holder of yours.");
			}
			foreach (var pair in kept)
			{
				container.AttachedCardsBySlot[pair.Key] = pair.Value;
			}
			var slot = (CardSlotIndex)GetNumber(parameters, ParameterCode.SlotIndex);
			var fleetId = GetNumber(parameters, ParameterCode.FleetId);
			var inSlot = container.GetCardInSlot(slot);
			var answer = new Answer(code);

			if (code == OperationCode.RemoveStationCard || code == OperationCode.RemoveCardFromFleet)
			{
				if (inSlot == null)
				{
					return new Answer(code, ResponseCode.Failure, "The slot holds no card.");
				}
				var config = container.GetSlotConfig(slot);
				if (config != null && config.CanNotRemove)
				{
					return new Answer(code, ResponseCode.Failure, "The card in this slot can't be removed.");
				}
				kept.Remove(slot);
				return stationEvent != null
					? answer.Raise(stationEvent(inSlot, false))
					: answer.Raise(EventCode.FleetCardRemoved, new Dictionary<ParameterCode, object> { { ParameterCode.FleetId, fleetId }, { ParameterCode.SlotIndex, (int)slot } });
			}

			var card = CardHandler.GetCardWithId(GetNumber(parameters, ParameterCode.CardId));
			if (card == null || !Cards.OwnsCard(card.ID))
			{
				return new Answer(code, ResponseCode.Failure, "The player has no such card.");
			}
			if (inSlot != null)
			{
				return new Answer(code, ResponseCode.Failure, "The slot is taken.");
			}
			if (!container.IsValid(card, slot))
			{
				return new Answer(code, ResponseCode.Failure, "The card does not fit that slot.");
			}

			var attached = container.AddCard(card, slot);
			Cards.RemoveCard(card.ID);
			kept[slot] = attached;
			answer.Raise(EventCode.REMOVE_CARDS, new Dictionary<ParameterCode, object> { { ParameterCode.CARD_ID, new[] { card.ID } } });
			return stationEvent != null
				? answer.Raise(stationEvent(attached, true))
				: answer.Raise(EventCode.FleetCardAdded, new Dictionary<ParameterCode, object> { { ParameterCode.FleetId, fleetId }, { ParameterCode.CardReference, attached } });
		}

		/// <summary>
		/// Spends a card of the player's on a fleet event of theirs that the card completes: the
		/// event is complete and leaves the map.
		/// </summary>
		private Answer CompleteWithCard(Dictionary<byte, object> parameters)
		{
			var id = Get<ObjectId>(parameters, ParameterCode.EventId);
			var fleetEvent = OwnFleetEvent(id);
			if (fleetEvent == null)
			{
				return new Answer(OperationCode.AssignCardToFleetEvent, ResponseCode.Failure, "No such fleet event of yours.");
			}
			var card = CardHandler.GetCardWithId(GetNumber(parameters, ParameterCode.CardId));
			if (card == null || !Cards.OwnsCard(card.ID))
			{
				return new Answer(OperationCode.AssignCardToFleetEvent, ResponseCode.Failure, "The player has no such card.");
			}
			if (!fleetEvent.IsCompletableWith(card))
			{
				return new Answer(OperationCode.AssignCardToFleetEvent, ResponseCode.Failure, "The card does not complete this event.");
			}

			Cards.RemoveCard(card.ID);
			fleetEvent.SetState(GameEventState.Complete);
			_gameEvents.Remove(id);
			return new Answer(OperationCode.AssignCardToFleetEvent)
				.With(ParameterCode.EventId, id)
				.With(ParameterCode.CardId, card.ID)
				.With(ParameterCode.GameEventState, GameEventState.Complete)
				.Raise(EventCode.REMOVE_CARDS, new Dictionary<ParameterCode, object> { { ParameterCode.CARD_ID, new[] { card.ID } } })
				.Raise(EventCode.FleetEventRemoved, new Dictionary<ParameterCode, object> { { ParameterCode.EventId, new[] { id } } });
		}
	}
}
