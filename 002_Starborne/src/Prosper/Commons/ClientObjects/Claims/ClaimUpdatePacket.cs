/*
 * Packet carrying one ClaimProvider and a flag saying whether it is to be destroyed. The Claim
 * property is stored under the BSON element name ClaimProvider, and both values are set only by
 * the constructor.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Commons.Entities;

namespace Prosper.Commons.ClientObjects.Claims
{
    public class ClaimUpdatePacket : AObject
    {
        [BsonElement("ClaimProvider")]
        public ClaimProvider Claim { get; private set; }

        [BsonElement("IsToBeDestroyed")]
        public bool IsToBeDestroyed { get; private set; }

        public ClaimUpdatePacket()
        {
        }

        public ClaimUpdatePacket(ClaimProvider claim, bool isToBeDestroyed)
        {
            Claim = claim;
            IsToBeDestroyed = isToBeDestroyed;
        }
    }
}
