/*
 * An IMover that only copies route and movement data. It needs no registered operation: Start and
 * Complete do nothing, IsValid always passes, and Return and Cancel give null. The copy
 * constructor takes the owner, route, speed, interference and type from another mover.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Commons.Managers;
using Prosper.GamePieces.Structures;

namespace Starborne.Commons.Events.Movers
{
    /// <summary>
    /// A class that can be used to temporarily represent an operation, without
    /// taking all of the baggage of a full registered operation.
    /// </summary>
    public class SimpleMover : AObject, IMover
    {
        [BsonElement("pos")]
        public HexIndex Position { get; set; }
        [BsonElement("dest")]
        public HexIndex Destination { get; set; }
        [BsonElement("sigint")]
        public double SignalInterference { get; set; }
        [BsonElement("spd")]
        public double Speed { get; set; }
        [BsonElement("t")]
        public MovementType Type { get; set; }
        /// <summary>
        /// Fleets is not set by either constructor, so it stays null until a caller fills it.
        /// </summary>
        [BsonElement("fleets")]
        public List<Fleet> Fleets { get; set; }

        public short OwnerId { get; set; }

        public IMover Cancel()
        {
            return null;
        }
        /// <summary>
        /// Start and Complete are empty, so this mover triggers no game action.
        /// </summary>
        public void Complete() { }
        public MovementValidity IsValid()
        {
            return MovementValidity.Valid;
        }
        public IMover Return()
        {
            return null;
        }
        public void Start() { }

        public SimpleMover() { }

        /// <summary>
        /// Fleets is not copied, and no reference to the source mover is kept.
        /// </summary>
        public SimpleMover(IMover other)
        {
            OwnerId = other.OwnerId;
            Position = other.Position;
            Destination = other.Destination;
            SignalInterference = other.SignalInterference;
            Speed = other.Speed;
            Type = other.Type;
        }

    }
}
