/*
 * Stored chat message with type, text, channel, sender and target ids under short BSON element
 * names; Sender and Target resolve players from those ids when read. ChatChannel has no members.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Messages;
using System;

namespace Starborne.Commons.GameMessages.Chat
{
    class ChatChannel
    {
    }

    public class ChatMessage : Prosper.AObject
    {
        [BsonElement("t")]
        public PlayerMessageType Type { get; set; }
        [BsonElement("dt")]
        public DateTime DateTime { get; set; }
        [BsonElement("m")]
        public string Message { get; set; }
        [BsonElement("c")]
        public string Channel { get; set; }
        [BsonElement("sid")]
        public short SenderId { get; set; }
        [BsonElement("tid")]
        public short TargetId { get; set; }

        public ChatMessage(PlayerMessageType type, string message, string channel, short senderId, short targetId = -1)
        {
            this.Type = type;
            this.Message = message;
            this.Channel = channel;
            this.SenderId = senderId;
            // The timestamp is the server's local time, not UTC.
            this.DateTime = DateTime.Now;
            this.TargetId = targetId;
        }

        [BsonIgnore]
        public Prosper.Player Sender
        {
            get { return Prosper.Player.Number(this.SenderId); }
        }

        [BsonIgnore]
        public Prosper.Player Target
        {
            get
            {
                // Only private messages have a target; any other type gives Player.None whatever
                // TargetId holds, and its default of -1 marks no target.
                return this.Type == PlayerMessageType.Private ?
                    Prosper.Player.Number(this.TargetId) : Prosper.Player.None;
            }
        }
    }
}
