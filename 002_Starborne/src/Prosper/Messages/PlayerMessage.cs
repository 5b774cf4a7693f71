using System;

using MongoDB.Bson.Serialization.Attributes;

using Prosper.Commons.Entities.Messages;

using Starborne.Commons;
using Starborne.Commons.Entities;

using DravaRix;

namespace Prosper.Messages
{
    [Serializable]
    public struct PlayerMessage : IByteWriter
    {
        short _senderID;
        short _targetID;
        PlayerMessageType _type;
        DateTime _sent;
        string _message;

        public short SenderID
        {
            get { return _senderID; }
        }

        public short TargetID
        {
            get { return _targetID; }
        }

        public Player Sender
        {
            get { return Player.Number(_senderID); }
        }

        public PlayerMessageType Type
        {
            get { return _type; }
        }

        public DateTime Sent
        {
            get { return _sent; }
        }

        public string Message
        {
            get { return _message; }
        }

        public PlayerMessage(byte[] bytes, ref int i)
        {
            // The layout is one type byte, then a two-byte sender, then a two-byte target for
            // Private messages only, then the eight-byte sent ticks, then a length and the text.
            _type = (PlayerMessageType)bytes[i++];
            _senderID = bytes.ReadShort(ref i);
            
            switch (_type)
            {
                case PlayerMessageType.Private:
                    _targetID = bytes.ReadShort(ref i);
                    break;
                case PlayerMessageType.Public:
                case PlayerMessageType.Empire:
                    // Public and Empire messages carry no target on the wire, so the sender's ID
                    // is used as the target.
                    _targetID = _senderID;
                    break;
                default:
                    _targetID = 0;
                    break;
            }

            // The sent time is read back from the eight tick bytes Write puts after the IDs.
            _sent = new DateTime((long)bytes.ReadInt(ref i) << 32 | (uint)bytes.ReadInt(ref i), DateTimeKind.Utc);

            // Read the Message
            var len = bytes.ReadInt(ref i);
            // A length beyond the bytes left is refused before reading, so a bad length cannot
            // read past the buffer.
            if (len < 0 || len > bytes.Length - i)
                throw new ArgumentException("Message length is out of range.", nameof(bytes));
            _message = bytes.ReadString(ref i, len);
        }

        public PlayerMessage(PlayerMessageType type, string message, short senderID, short targetId)
        {
            _type = type;
            _message = message;
            _senderID = senderID;
            _targetID = targetId;
            _sent = StarTime.Now;
        }

        public static byte[] ToBytes(object obj)
        {
            var msg = (PlayerMessage)obj;
            int i = 0;
            var bytes = new byte[msg.ByteCount];
            msg.Write(bytes,ref i);
            return bytes;
        }

        public static object FromBytes(byte[] bytes)
        {
            int i = 0;
            return new PlayerMessage(bytes, ref i);
        }

        public void Write(byte[] bytes, ref int i)
        {
            bytes[i++] = (byte)Type;
            
            // if sender was NONE player, we don't want to send sender id.
            if (Sender == Player.None)
            {
                // A sender of Player.None is always written as zero bytes, whatever _senderID
                // holds.
                bytes[i++] = 0;
                bytes[i++] = 0;
            }
            else
            {
                // The sender ID is written high byte first.
                bytes[i++] = (byte)(_senderID >> 8);
                bytes[i++] = (byte)(_senderID & 0xff);
            }

            // none, public and empires don't need targets as they are sent to empire or all
            if (Type == PlayerMessageType.Private)
            {
                bytes[i++] = (byte)(_targetID >> 8);
                bytes[i++] = (byte)(_targetID & 0xff);
            }

            XLong.Write(Sent.Ticks, bytes, ref i);

            // Write the Message
            XInt.Write(Message.Length, bytes, ref i);
            XString.Write(Message, bytes, ref i);
        }

        public int ByteCount
        {
            // The type and sender, the target, the sent ticks, the text length and two bytes a character.
            get { return 3 
                    + (Type == PlayerMessageType.Private ? 2 : 0) // If we're sending a private message, then it means we have to include the target ID bytes
                    + 8
                    + 4
                    + 2 * Message.Length; }
        }
    }
};
