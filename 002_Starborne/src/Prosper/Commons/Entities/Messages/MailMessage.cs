using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.Commons.Entities.Messages
{
    /// <summary>
    /// Mail written by a player (or by "System").
    /// </summary>
    public class MailMessage : AbstractMessage
    {
        [BsonElement("_c")]
        public string Content { get; set; }

        public override MessageType Type => MessageType.Mail;

        /// <summary>
        /// The full title, shown when the mail is opened.
        /// </summary>
        public string TitleVerbose => Title;
    }
}
