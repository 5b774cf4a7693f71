/*
 * Builds a short summary of a message for listing, copying its id, title, date, sender, read flag
 * and type from an AbstractMessage; each field is stored under a short BSON element name.
 */
using System;

using MongoDB.Bson.Serialization.Attributes;

using Prosper.Commons.Entities.Messages;

using Starborne.Commons;
using Starborne.Commons.Entities;

namespace Prosper.Messages
{
    public class MessageHeader : AEntity<int>
    {
        [BsonElement("_mt")]
        public MessageType Type { get; set; }

        [BsonElement("_t")]
        public string Title { get; set; }

        [BsonElement("_s")]
        public string SenderName { get; set; }

        [BsonElement("_d")]
        public DateTime Date { get; set; }

        [BsonElement("_r")]
        public bool Read { get; set; }

        public static MessageHeader GetHeaderForRecipient(AbstractMessage message)
        {
            // The title comes from GetStringHeader, not from a stored title field.
            return new MessageHeader
            {
                Id = message.Id,
                Title = message.GetStringHeader(),
                Date = message.TimeCreated,
                SenderName = message.SenderName,
                Read = message.Read,
                Type = message.Type
            };
        }

        public MessageHeader()
        {
        }
    }
}
