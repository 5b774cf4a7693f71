/*
 * Mover of type TradeCanceled with no formation: its signal interference is zero, it is always
 * valid, and it can be neither cancelled nor returned. Origin and Target swap Destination and
 * Position, so trade code sees the trip from the other end. Complete raises the static
 * ReturnedFromCancelledTrade event before handing off to FleetOperationManager<CancelTrade>.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes;
using Prosper.Commons.Managers;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.Messages;
using Starborne.Commons.Managers;
using Starborne.Commons.Managers.Events;
using System;

namespace Starborne.Commons.Events.Movers
{
    [BsonIgnoreExtraElements]
    public class CancelTrade : IMover, ITradePerformer
    {
        /// <summary>
        /// Being static, this event's handlers are shared by every instance and stay attached until
        /// they are removed.
        /// </summary>
        public static event Action<CancelTrade> ReturnedFromCancelledTrade;

        [BsonIgnore]
        public MovementType Type { get { return MovementType.TradeCanceled; } }

        public HexIndex Destination { get; set; }

        public HexIndex Position { get; set; }
        public short OwnerId { get; set; }


        [BsonIgnore]
        public double SignalInterference { get { return 0; } }
        public double Speed { get; set; }

        [BsonIgnore]
        public HexIndex Origin { get { return this.Destination; } }

        [BsonIgnore]
        public HexIndex Target { get { return this.Position; } }

        public double Reward { get; set; }

        public double Offering { get; set; }


        public void Complete()
        {
            // The null check skips the call when no handler is subscribed.
            if (CancelTrade.ReturnedFromCancelledTrade != null)
                CancelTrade.ReturnedFromCancelledTrade.Invoke(this);
            FleetOperationManager<CancelTrade>.Complete(this);
        }

        public MovementValidity IsValid()
        {
            return MovementValidity.Valid;
        }


        public IMover Cancel()
        {
            return null;
        }

        public IMover Return()
        {
            return null;
        }

        public void Start()
        {

        }


    }// eo CancelTrade class
}
