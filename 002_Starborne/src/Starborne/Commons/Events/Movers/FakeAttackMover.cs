/*
 * Implements a mover with no formation or cargo that reports itself as an Assault. It carries only
 * a position, destination, speed, signal interference, owner ID and notification ID, all stored
 * under short BSON names. It is always valid, never produces a return or cancel mover, and hands
 * Start and Complete to FleetOperationManager.
 */
using Prosper;
using Prosper.Commons.Managers;
using Starborne.Commons.Events.Movers;

namespace Starborne.Commons.Events.Movers
{
    public class FakeAttackMover : AObject, IMover
    {
        [MongoDB.Bson.Serialization.Attributes.BsonElement("pos")]
        public HexIndex Position { get; set; }

        [MongoDB.Bson.Serialization.Attributes.BsonElement("dest")]
        public HexIndex Destination { get; set; }

        [MongoDB.Bson.Serialization.Attributes.BsonElement("sigint")]
        public double SignalInterference { get; set; }

        [MongoDB.Bson.Serialization.Attributes.BsonElement("oId")]
        public short OwnerId { get; set; }

        [MongoDB.Bson.Serialization.Attributes.BsonElement("spd")]
        public double Speed { get; set; }

        [MongoDB.Bson.Serialization.Attributes.BsonElement("nId")]
        public int NotificationId { get; set; }

        [MongoDB.Bson.Serialization.Attributes.BsonIgnore]
        public MovementType Type { get { return MovementType.Assault; } }

        /// <summary>
        /// Resolved from OwnerId on each access instead of being stored.
        /// </summary>
        [MongoDB.Bson.Serialization.Attributes.BsonIgnore]
        public Prosper.Player Owner { get { return Player.Number(OwnerId); } }

        public void Start()
        {
            FleetOperationManager<FakeAttackMover>.Start(this);
        }

        public void Complete()
        {
            FleetOperationManager<FakeAttackMover>.Complete(this);
        }

        public IMover Return()
        {
            return null;
        }

        public IMover Cancel()
        {
            return null;
        }

        public MovementValidity IsValid()
        {
            return MovementValidity.Valid;
        }
    }
}
