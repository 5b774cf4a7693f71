using System;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons;

namespace Prosper.Entities.Alliances
{
    public static class XAllianceMemberType
    {
        /// <summary>
        /// Rank order follows the numeric enum value: a higher value outranks a lower one, and
        /// equal ranks do not outrank each other.
        /// </summary>
        public static bool Outranks(this AllianceMemberType rank, AllianceMemberType otherRank)
        {
            return (short)rank > (short)otherRank;
        }
    }

    public class AllianceMember : AObject
    {
        [BsonElement("tj")]
        public DateTime TimeJoined { get; private set; }

        /// <summary>
        /// The Id of the player this member represents.
        /// </summary>
        [BsonElement("pid")]
        public short PlayerId { get; private set; }

        [BsonElement("rid")]
        public int RoleId { get; private set; }

        /// <summary>
        /// For the serializer, which fills the members from the document (the constructor below
        /// takes a Player, which is not stored).
        /// </summary>
        public AllianceMember()
        {
        }

        /// <summary>
        /// A default join time is replaced with the current game time, so a join at exactly
        /// DateTime.MinValue cannot be recorded.
        /// </summary>
        public AllianceMember(Player player, int roleId = 0, DateTime timeJoined = default(DateTime))
        {
            PlayerId = player.Id;
            TimeJoined = timeJoined.Equals(default(DateTime)) ? StarTime.Now : timeJoined;
            RoleId = roleId;
        }

        /// <summary>
        /// Resolved from PlayerManager on each access; only the id is stored.
        /// </summary>
        [BsonIgnore]
        public Player Player => PlayerManager.Number(PlayerId);

        public bool IsPlayer(Player player)
        {
            return Player.Equals(player);
        }

        public void SetRole(int roleId)
        {
            RoleId = roleId;
        }
    }
}
