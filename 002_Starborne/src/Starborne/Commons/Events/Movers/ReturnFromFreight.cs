/*
 * A freight return trip that stands on its own: instead of a Formation it stores its owner, route,
 * speed, cargo and freighter count. It is always valid, can't be returned or cancelled, and on
 * completion tells subscribers to ReturnedFromFreight before FleetOperationManager completes it.
 */
using System;
using Prosper;
using Prosper.Commons.Managers;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Commons.Events.Movers
{
    [BsonIgnoreExtraElements]
    public class ReturnFromFreight : IReturnMover
    {
        /// <summary>
        /// The event is static, so one subscription covers every freight return; it fires before
        /// the manager's completion.
        /// </summary>
        public static event Action<ReturnFromFreight> ReturnedFromFreight;

        [BsonElement("_pid")]
        public short OwnerId { get; set; }

        [BsonElement("_d")]
        public HexIndex Destination { get; set; }
        [BsonElement("_p")]
        public HexIndex Position { get; set; }
        [BsonElement("_si")]
        public double SignalInterference { get; set; }
        [BsonElement("_spd")]
        public double Speed { get; set; }
        [BsonIgnore]
        public MovementType Type { get { return MovementType.ReturnFromFreight; } }
        [BsonElement("_c")]
        public DynamicResource Cargo { get; set; }

        [BsonElement("_n")]
        public int NoFreighters { get; set; }


        public void Complete()
        {
            // The null check skips raising the event when nobody is subscribed.
            if (ReturnedFromFreight != null)
            {
                ReturnedFromFreight(this);
            }

            FleetOperationManager<ReturnFromFreight>.Complete(this);
        }
        public MovementValidity IsValid()
        {
            return MovementValidity.Valid;
        }
        /// <summary>
        /// A freight return is the end of its chain, so Return and Cancel give nothing.
        /// </summary>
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
