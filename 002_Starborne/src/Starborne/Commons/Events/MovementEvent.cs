using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.Messages;
using Starborne.Commons.Events.Movers;
using Starborne.Shared.Commons.Entities;
using Starborne.Shared.Commons.Entities.Events;
using System;
using System.Linq;

namespace Starborne.Commons.Events
{

    /// <summary>
    /// A fleet movement owned by one player; all position, destination and type data comes from the
    /// mover.
    /// </summary>
    public class MovementEvent : ATimedEntity<int>
    {
        [BsonElement("pId")]
        public short PlayerId { get; private set; }
        [BsonElement("_mv")]
        public IMover Mover { get; set; }
        [BsonElement("spd")]
        public double Speed { get; set; }

        public MovementEvent(Player player, IMover mover, double speed = 0d)
        {
            this.PlayerId = player.Id;
            this.Mover = mover;
            this.Speed = speed;
        }

        [BsonIgnore]
        public bool IsQuickMove { get; private set; }


        [BsonIgnore]
        public Player Player
        {
            // Resolved on each access from the stored id, so only PlayerId is persisted.
            get { return PlayerManager.Number(this.PlayerId); }
        }

        [BsonIgnore]
        public HexIndex From { get { return this.Mover.Position; } }

        [BsonIgnore]
        public HexIndex To { get { return this.Mover.Destination; } }

        [BsonIgnore]
        public MovementType Type { get { return this.Mover.Type; } }

        public bool IsReturnMovement
        {
            get { return this.Mover is IReturnMover; }
        }

        /// <summary>
        /// Indicates whether this movement will end in a collision with
        /// a structure owned by the player specified
        /// </summary>
        /// <param name="player">The player to query against</param>
        /// <returns>True if the movement ends at a structure owned by the player and is a return movement or does not start from a cell the player owns.</returns>
        public bool IsInboundTo(Player player)
        {
            // Return movements count as inbound even from the player's own cell; any other move
            // counts only if it starts on a cell the player does not own.
            if (this.IsReturnMovement || Cell.At(this.From).Owner != player)
                return (Cell.At(this.To).Owner == player) && Cell.At(this.To).Structure != null;
            return false;
        }
        public bool IsOutboundFrom(Player player)
        {
            // Return movements are never outbound, even when they leave the player's own
            // structure.
            if (!this.IsReturnMovement)
                if (Cell.At(this.From).Owner == player)
                    return Cell.At(this.From).Structure != null;
            return false;
        }

        public Player GetOwner()
        {
            return this.Player;
        }

        /// <summary>
        /// Checks run in order: the time window first, then whether the mover has a cancel
        /// movement, then ownership.
        /// </summary>
        public bool CanCancel(short cancelerId, DateTime time)
        {
            // you only have a 3 minute window to cancel....
            if ((time - this.DateStarted).TotalMinutes > 3)
                return false;
            // some movements can never be cancelled....
            if (this.Mover.Cancel() == null)
                return false;
            // only the player that created the movement can cancel it...
            return cancelerId == this.PlayerId;
        }

    }// eo MovementEvent class






    public static class _XATimedEvent
    {
        /// <summary>
        /// For events keyed by UID the owner is taken from the id's origin rather than from a
        /// stored player id.
        /// </summary>
        public static Player GetOwner(this ATimedEvent<UID> uidEvent)
        {
            return uidEvent.ID.Origin;
        }
    }

}
