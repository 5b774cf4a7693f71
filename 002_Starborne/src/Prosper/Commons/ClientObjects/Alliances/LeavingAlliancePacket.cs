/*
 * Packet naming a player who leaves an alliance, held as two ids under fixed BSON element names
 * and marked Serializable. The ids are set only by the constructors. The empty one leaves both at
 * 0, and the other copies player.Id and alliance.Id, throwing ArgumentException when either
 * argument is null.
 */
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using Prosper.Entities.Alliances;

namespace Prosper.Commons.ClientObjects.Alliances
{
    [System.Serializable]
    public class LeavingAlliancePacket : AObject
    {
        [BsonElement("PlayerId")]
        public short PlayerId { get; private set; }

        [BsonElement("AllianceId")]
        public int AllianceId { get; private set; }

        public LeavingAlliancePacket()
        {
        }

        public LeavingAlliancePacket(Player player, Alliance alliance)
        {
            if (player == null)
                throw new System.ArgumentException(string.Format("Invalid player parameter: {0}", player));

            if (alliance == null)
                throw new System.ArgumentException(string.Format("Invalid alliance parameter: {0}", alliance));

            PlayerId = player.Id;
            AllianceId = alliance.Id;
        }
    }
}
