/*
 * Player summary for clients, with id, name, alliance details and rank, built either from raw
 * values or from a Player entity. The Player constructor looks up the player's alliance. If there
 * is one, it copies the alliance id and name, plus the member's join date and role. Otherwise the
 * alliance fields keep their defaults and the name is empty.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Alliances;
using Starborne.Commons.ClientObjects.Rankings;
using Starborne.Shared.Commons.Entities.Alliances;

namespace Prosper.ClientObjects.Players
{
    public class PlayerInfo : AObject
    {
        [BsonElement("pid")]
        public short ID { get; set; }
        [BsonElement("pn")]
        public string PlayerName { get; set; }
        [BsonElement("aid")]
        public int AllianceID { get; set; }
        [BsonElement("an")]
        public string AllianceName { get; set; }
        [BsonElement("ajd")]
        public DateTime AllianceJoinedDate { get; set; }
        [BsonElement("ar")]
        public AllianceRole AllianceRank { get; set; }
        [BsonElement("ri")]
        public RankInfo RankInfo { get; set; }

        /// <summary>
        /// Leaves AllianceJoinedDate, AllianceRank and RankInfo at their defaults, so RankInfo is
        /// null.
        /// </summary>
        public PlayerInfo(short playerID, string playerName, int allianceID, string allianceName)
        {
            ID = playerID;
            PlayerName = playerName;
            AllianceID = allianceID;
            AllianceName = allianceName;
        }

        public PlayerInfo(Player player, int rank, int totalRanks)
        {
            ID = player.Id;
            PlayerName = player.Name;

            Alliance alliance = player.Alliance();
            if (alliance != null)
            {
                AllianceMember member = alliance.GetMember(player);

                AllianceID = alliance.Id;
                AllianceName = alliance.Name;
                AllianceJoinedDate = member.TimeJoined;
                // Resolves the member's role id through the alliance's Roles dictionary.
                AllianceRank = alliance.GetRole(member.RoleId);
            }
            else
            {
                // Without an alliance, AllianceID stays 0 and the name becomes an empty string,
                // not null.
                AllianceName = "";
            }

            RankInfo = new RankInfo
            {
                Rank = rank,
                TotalRanks = totalRanks
            };
        }
    }
}
