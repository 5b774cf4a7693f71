/*
 * The return trip of a Trade, built by Trade.Return, carrying its Reward and Offering home. It is
 * always valid, ends the chain with null Return and Cancel, and Complete goes to
 * FleetOperationManager.
 */
using System;
using Prosper;
using Prosper.Commons.Managers;
using Prosper.Entities.Outposts;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Commons.Events.Movers
{
    [BsonIgnoreExtraElements]
    public class ReturnFromTrade : IReturnMover, ITradePerformer
    {
        [BsonIgnore]
        public MovementType Type { get { return MovementType.ReturnFromTrade; } }
        public HexIndex Destination { get; set; }
        public HexIndex Position { get; set; }
        public double Speed { get; set; }
        /// <summary>
        /// Signal interference is always zero and has no setter, unlike the outbound Trade.
        /// </summary>
        public double SignalInterference { get { return 0d; } }
        /// <summary>
        /// Origin and Target are swapped against Position and Destination, so they name the same
        /// hexes as the outbound Trade's Origin and Target.
        /// </summary>
        [BsonIgnore]
        public HexIndex Origin { get { return Destination; } }
        [BsonIgnore]
        public HexIndex Target { get { return Position; } }

        public double Reward { get; set; }

        public double Offering { get; set; }
        public short OwnerId { get; set; }

        public void Complete()
        {
            FleetOperationManager<ReturnFromTrade>.Complete(this);
        }
        public MovementValidity IsValid()
        {
            return MovementValidity.Valid;
        }
        public IMover Return()
        {
            return null;
        }
        public IMover Cancel()
        {
            return null;
        }
        public void Start()
        {
        }
    }
}
