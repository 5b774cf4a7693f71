using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.Commons.Entities
{
    /// <summary>
    /// A snapshot of one source of claim, such as a station or an outpost, as sent to clients:
    /// its origin, owner, radius and strength. The hex it stands on is held with
    /// STRUCTURE_CLAIM_VALUE, every other hex within the radius with its strength.
    /// </summary>
    public class ClaimProvider : AObject
    {
        /// <summary>
        /// Claim held on the hex of the structure itself; a claim this strong cannot be dropped.
        /// </summary>
        public const int STRUCTURE_CLAIM_VALUE = 100;

        [BsonElement("o")]
        public HexIndex Origin { get; private set; }

        [BsonElement("pId")]
        public short OwnerId { get; private set; }

        [BsonElement("r")]
        public int Radius { get; private set; }

        [BsonElement("s")]
        public int Strength { get; private set; }

        [BsonConstructor]
        public ClaimProvider()
        {
        }

        /// <summary>
        /// Takes the provider's values as they are now; the strength is cut down to an int.
        /// </summary>
        public ClaimProvider(IClaimProvider provider)
        {
            Origin = provider.Position;
            OwnerId = provider.Owner.Id;
            Radius = provider.ClaimRadius;
            Strength = (int) provider.ClaimStrength;
        }

        [BsonIgnore]
        public Player Owner
        {
            get { return PlayerManager.Number(OwnerId); }
        }

        [BsonIgnore]
        public IEnumerable<HexIndex> HexesAffected
        {
            get { return Origin.GetArea(Radius); }
        }

        /// <summary>
        /// Example: strength 3 and radius 2 give 100 at the origin, 3 one or two hexes away and 0
        /// further out.
        /// </summary>
        public int ValueAt(HexIndex position)
        {
            if (position == Origin)
                return STRUCTURE_CLAIM_VALUE;
            return Origin.DistanceTo(position) <= Radius ? Strength : 0;
        }
    }
}
