using System;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.Entities;

namespace Prosper.Commons.Entities.Messages
{
    /// <summary>
    /// Base of everything a player finds in the inbox: player mail and the reports the game sends.
    /// The inbox lists a MessageHeader with the same Id; the full message is fetched when opened.
    /// </summary>
    [BsonKnownTypes(typeof(MailMessage), typeof(CombatReportMessage), typeof(SpyReport), typeof(SabotageReport))]
    public abstract class AbstractMessage : AEntity<int>
    {
        [BsonElement("_title")]
        public string Title { get; set; }

        [BsonElement("_sn")]
        public string SenderName { get; set; }

        [BsonElement("_tc")]
        public DateTime TimeCreated { get; set; }

        [BsonElement("_read")]
        public bool Read { get; set; }

        /// <summary>
        /// The inbox folder the message belongs in.
        /// </summary>
        [BsonIgnore]
        public abstract MessageType Type { get; }

        /// <summary>
        /// The title the inbox shows for this message.
        /// </summary>
        public virtual string GetStringHeader()
        {
            return Title;
        }
    }
}
