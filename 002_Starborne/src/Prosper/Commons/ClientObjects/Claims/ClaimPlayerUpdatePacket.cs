/*
 * Packet holding a player's id, a hex position and whether that player's claim there was dropped,
 * each under a fixed BSON element name. The three-argument constructor reads player.Id, so a null
 * player raises NullReferenceException.
 */
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;

namespace Prosper.Commons.ClientObjects.Claims
{
    public class ClaimPlayerUpdatePacket : AObject
    {
        [BsonElement("PlayerId")]
        public short PlayerId { get; set; }

        [BsonElement("Position")]
        public HexIndex Position { get; set; }

        [BsonElement("HasClaimDropped")]
        public bool HasClaimDropped { get; set; }

        public ClaimPlayerUpdatePacket()
        {
        }

        public ClaimPlayerUpdatePacket(Player player, HexIndex position, bool hasClaimDropped)
        {
            PlayerId = player.Id;
            Position = position;
            HasClaimDropped = hasClaimDropped;
        }
    }
}
