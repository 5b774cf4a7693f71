/*
 * Stored alliance invitation: the alliance id, the invitee and inviter player ids, and the id of a
 * linked notification.
 */
using Starborne.Commons;
using Starborne.Commons.Entities;
using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.Entities.Alliances
{
    public class AllianceInvitation : AEntity<int>
    {
        [BsonElement("al")]
        public int AllianceId { get; private set; }

        [BsonElement("inve")]
        public short InviteeId { get; private set; }
        [BsonElement("invr")]
        public short InviterId { get; set; }

        [BsonElement("nId")]
        public int NotificationId { get; set; }

        /// <summary>
        /// Sets all three ids to -1; NotificationId keeps its default of 0.
        /// </summary>
        public AllianceInvitation()
        {
            AllianceId = -1;
            InviterId = -1;
            InviteeId = -1;
        }

        /// <summary>
        /// Keeps only the ids, not references to the entities. NotificationId is left at 0 until it
        /// is set through its public setter.
        /// </summary>
        public AllianceInvitation(Alliance alliance, Player inviter, Player invited)
        {
            AllianceId = alliance.Id;
            InviterId = inviter.Id;
            InviteeId = invited.Id;
        }
    }
}
