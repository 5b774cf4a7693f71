/*
 * Tracks a timed batch of units being built at a station. The number produced so far is worked out
 * from elapsed time, and it is split into delivered and available units. Only the station ID is
 * stored, and the Station property looks the station up again on each read.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using System;

namespace Starborne.Commons.ClientObjects.Requests {
    public class UnitProductionRequest : ATimedRequest {
        
        [BsonElement("_sId")]
        public int StationId { get; private set; }

        [BsonElement("_uId")]
        public UnitType UnitType { get; private set; }

        [BsonElement("_a")]
        public int Amount { get; private set; }

        [BsonElement("_d")]
        public int AmountDelivered { get; private set; }

        [BsonElement("_c")]
        public DynamicResource UnitCost { get; private set; }

        public UnitProductionRequest(Station station, UnitType unitType, int amount, long durationInMilliseconds, DynamicResource unitCost) : base(durationInMilliseconds) {
            StationId = station.Id;
            UnitType = unitType;
            Amount = amount;
            AmountDelivered = 0;
            UnitCost = unitCost;
        }

        [BsonIgnore]
        public Station Station
        {
            get { return StationManager.WithId(StationId); }
        }

        [BsonIgnore]
        public int Available
        {
            get { return Produced - AmountDelivered; }
        }

        /// <summary>
        /// Scales Amount by the share of Duration that has passed, in ticks. It multiplies before
        /// dividing, so integer division truncates only the final result: 10 units with 35% of the
        /// time passed gives 3.
        /// </summary>
        [BsonIgnore]
        public int Produced
        {
            get { return (int)((Amount * TimePassed.Ticks) / Duration.Ticks); }
        }

        [BsonIgnore]
        public int AmountRemaining
        {
            get { return Amount - AmountDelivered; }
        }

        [BsonIgnore]
        public int SlotIndex
        {
            get { return Station.Garrison.ProductionQueue.IndexOf(this); }
        }

        public void IncreaseDeliveredAmount(int unitsDelivered)
        {
            AmountDelivered += unitsDelivered;
        }

        [BsonIgnore]
        public DynamicResource Cost {
            get { return UnitCost * (double)Amount; }
        }

        /// <summary>
        /// Returns half the cost of the undelivered units: with 10 ordered and 4 delivered, this is
        /// 6 × UnitCost / 2, which is worth 3 units.
        /// </summary>
        public DynamicResource Refund {
            get { return UnitCost * (double)AmountRemaining / 2d; }
        }

        public override string ToString()
        {
            return Station.Name + ": " + UnitType + " x" + Amount;
        }
    }
}
