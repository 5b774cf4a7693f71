/*
 * Stores a link between two outposts by id only, and looks the posts up through OutpostManager on
 * each access. The link levels up when the two sides trade in turn, starting at 1 and capped at
 * 50. Owner lookups also go through the manager. IsBroken tells when either end no longer exists
 * as a trade post.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Managers;
using Starborne.Commons;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prosper.Entities.Outposts
{
    /// <summary>
    /// A connection between two trade posts.
    /// </summary>
    public class TradeLink : AObject
    {
        [BsonElement("_l")]
        private int _level;
        [BsonElement("_a")]
        private int _a;
        [BsonElement("_b")]
        private int _b;

        /// <summary>
        /// Id of the post that made the last counted trade; the same post cannot count twice in a
        /// row.
        /// </summary>
        [BsonElement("_last")]
        private int _last;

        [BsonElement("_established")]
        private DateTime _established;

        /// <summary>
        /// For the serializer, which fills the fields from the document (the constructor below
        /// takes the two posts, which are not stored).
        /// </summary>
        public TradeLink()
        {
        }

        public TradeLink(Outpost a, Outpost b)
        {
            _level = 1;
            // Ids are stored in order, with A as the lower id, so the same pair always gives the
            // same A and B whichever post started the link.
            _a = Math.Min(a.Id, b.Id);
            _b = Math.Max(a.Id, b.Id);
            // The creating post counts as the last trader, so the other post must trade next.
            // Example: post 7 links to post 4, giving _a 4, _b 7 and _last 7. Trade(7) returns
            // false, and Trade(4) raises the level to 2.
            _last = a.Id;
            _established = StarTime.Now;
        }

        public bool Trade(Outpost trader)
        {
            if (Contains(trader) && trader.Id != _last)
            {
                // The level stops at 50, and a trade at the cap returns false and leaves _last
                // unchanged.
                if (_level < 50)
                {
                    _level++;
                    _last = trader.Id;
                    return true;
                }
            }
            return false;
        }

        [BsonIgnore]
        public int Level { get { return _level; } }
        [BsonIgnore]
        public int TradePostLevelSum { get { return A.Level + B.Level; } }
        [BsonIgnore]
        public int AId { get { return _a; } }
        [BsonIgnore]
        public int BId { get { return _b; } }
        [BsonIgnore]
        public int LastId { get { return _last; } }

        [BsonIgnore]
        public Outpost A { get { return OutpostManager.WithId(_a); } }
        [BsonIgnore]
        public Outpost B { get { return OutpostManager.WithId(_b); } }
        [BsonIgnore]
        public Outpost Last { get { return OutpostManager.WithId(_last); } }

        [BsonIgnore]
        public DateTime Established
        {
            get { return _established; }
        }

        [BsonIgnore]
        public IEnumerable<Player> Owners
        {
            get
            {
                yield return OutpostManager.WithId(_a).Owner;
                yield return OutpostManager.WithId(_b).Owner;
            }
        }

        [BsonIgnore]
        public Outpost this[Player owner]
        {
            get
            {
                // A is checked first, so if one player owns both posts this returns A.
                if (OutpostManager.WithId(_a).Owner.Id == owner.Id)
                    return A;
                if (OutpostManager.WithId(_b).Owner.Id == owner.Id)
                    return B;
                return null;
            }
        }

        public Outpost Other(Player me)
        {
            // A player who owns neither post gets null.
            if (this[me] == null)
                return null;
            return OutpostManager.WithId(_a).Owner == me ? B : A;
        }

        public Outpost Other(Outpost t)
        {
            // Returns B only when t is A; any other id gives A, so t must be one of this link's
            // posts.
            return _a == t.Id ? B : A;
        }

        /// <summary>
        /// Is this outpost connected by this trade link?
        /// </summary>
        public bool Contains(Outpost post)
        {
            return _a == post.Id || _b == post.Id;
        }

        /// <summary>
        /// Is either of these trade posts owned by a player?
        /// </summary>
        public bool Concerns(Player trader)
        {
            return OutpostManager.WithId(_a).Owner.Id == trader.Id || OutpostManager.WithId(_b).Owner.Id == trader.Id;
        }

        /// <summary>
        /// A link is broken when either id no longer resolves or either post is no longer of the
        /// TradePost type.
        /// </summary>
        public bool IsBroken()
        {
            Outpost a = OutpostManager.WithId(_a);
            Outpost b = OutpostManager.WithId(_b);
            return a == null || b == null || a.OPType != OutpostType.TradePost || b.OPType != OutpostType.TradePost;
        }
    }
}
