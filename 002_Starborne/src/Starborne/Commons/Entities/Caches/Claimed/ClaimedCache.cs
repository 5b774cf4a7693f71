/*
 * Base for a record of what a player received from a cache: player id, card ids, prestige, ships
 * per unit type, influence, resources and Plat. Subclasses only choose the category. The Player
 * and Cards properties resolve ids through managers on every read and are not stored.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes.Cards;

namespace Starborne.Commons.Entities.Caches.Claimed
{
	public abstract class ClaimedCache : AObject
	{
	    [BsonElement("pId")] public short PlayerId { get; set; }

	    [BsonElement("cds")] public IEnumerable<int> CardIds { get; set; }

	    [BsonElement("pre")] public int Prestige { get; set; }

	    [BsonElement("shps")] public Dictionary<UnitType, short> ShipsByType { get; set; }

	    [BsonElement("infl")] public int Influence { get; set; }

	    [BsonElement("res")] public DynamicResource Resources { get; set; }

	    [BsonElement("plat")] public int Plat { get; set; }

        public ClaimedCache(short playerId, int prestige, IEnumerable<Card> cards, Dictionary<UnitType, short> shipsByType, int influence, DynamicResource resources, int plat)
        {
            PlayerId = playerId;
            // Select is deferred, so CardIds holds a query over the passed cards. That query runs
            // again on each enumeration rather than being a snapshot.
            CardIds = cards.Select(x => x.ID);
            Prestige = prestige;
            ShipsByType = shipsByType;
            Influence = influence;
            Resources = resources;
            Plat = plat;
        }

        public abstract CacheCategory CategoryType { get; }

	    [BsonIgnore]
        public Player Player { get { return PlayerManager.Number(PlayerId); } }

		[BsonIgnore]
	    public IEnumerable<Card> Cards { get { return CardIds.Select(CardHandler.GetCardWithId); } }
    }
}
