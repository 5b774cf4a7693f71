/*
 * Moves an amount of resources from one station to another station of the same owner by
 * freighters. Create reads the origin's freighter stats together with local freighter effects to
 * work out how many freighters the amount needs and how fast they travel. IsValid checks the
 * stations, their owner, the available freighters and whether the origin can afford the cargo.
 * Start and Complete go through FleetOperationManager, and no return or cancel mover is offered.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Commons.Managers;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.Managers;
using Starborne.Commons.Events.Movers;

namespace Starborne.Commons.Events.Movers
{
    [BsonIgnoreExtraElements]
    public class Freight : IMover
    {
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

        [BsonElement("_rspd")]
        public double ReturnSpeed { get; set; }

        [BsonIgnore]
        public MovementType Type { get { return MovementType.Freight; } }

        [BsonElement("_c")]
        public DynamicResource Cargo { get; set; }

        /// <summary>
        /// The number of freighters the trip ties up, which IsValid compares with the empire's
        /// available freighters.
        /// </summary>
        [BsonElement("_n")]
        public int NoFreighters { get; set; }

        public IMover Cancel()
        {
            return null;
        }

        public void Complete()
        {
            FleetOperationManager<Freight>.Complete(this);
        }

        public MovementValidity IsValid()
        {
            var from = StationManager.At(this.Position);
            var to = StationManager.At(this.Destination);

            // The checks run in order and the first failure is returned: origin station,
            // destination station, shared owner, positive cargo total, then freighters and then
            // resources.
            if (from == null)
            {
                return MovementValidity.MustDepartFromOwnedStation;
            }
            else if (to == null)
            {
                return MovementValidity.DestinationHasNoStation;
            }
            else if (from.Owner != to.Owner)
            {
                return MovementValidity.DestinationNotOwnedByPlayer;
            }
            else if (Cargo.Total <= 0)
            {
                return MovementValidity.Invalid;
            }

            var empire = EmpireManager.RuledByID(this.OwnerId);
            // Freighters are counted against the owner's empire, so a trip that needs 3 fails when
            // only 2 are available.
            if (empire.FreightersAvailable < NoFreighters)
            {
                return MovementValidity.NotEnoughFreightersAvailable;
            }

            if (!from.Affords(Cargo))
            {
                return MovementValidity.InsufficientResources;
            }

            return MovementValidity.Valid;
        }

        public IMover Return()
        {
            return null;
        }

        public void Start()
        {
            FleetOperationManager<Freight>.Start(this);
        }

        public static Freight Create(Station from, Station to, DynamicResource cargo)
        {
            var unitContext = new UnitOperationContext
            {
                UnitType = UnitType.Freighter, // important to get correct stats for modifiers
                Count = 1, // count default 1, multiplied for calculation
                MovementType = MovementType.Freight // obtaining the baseValues
            };

            var attribs = new StatCollection
            {
                BaseValues = from.Garrison.GetUnit(UnitType.Freighter).Stats,
                Context = unitContext,
                Effects = from.GetEffectsAtRange(EffectRange.Local, EffectTarget.Freighter) // so that the stats of the freighter can take modifiers into consideration
            };

            // The cargo stat is read while Count is 1, so it is the capacity of one freighter: a
            // total of 2500 with a capacity of 1000 rounds up to 3 freighters.
            var unitsNeeded = (int)Math.Ceiling(cargo.Total / attribs.GetAttribute(Attrib.UNIT_CARGO));
            unitContext.Count = unitsNeeded;
            // The speed is the unit speed stat scaled by the global UnitSpeedModifier.
            var speed = attribs.GetAttribute(Attrib.UNIT_SPD) * Prosper.GameRules.UnitSpeedModifier;
            var signalInterference = attribs.GetAttribute(Attrib.UNIT_SIGINT);
            // The movement type is switched to ReturnFromFreight before the return speed is read.
            unitContext.MovementType = MovementType.ReturnFromFreight;

            // return
            var returnSpeed = attribs.GetAttribute(Attrib.UNIT_SPD) * Prosper.GameRules.UnitSpeedModifier;

            // The freighters start from the origin station's position under its owner. ReturnSpeed
            // is kept apart from Speed for the way back.
            return new Freight
            {
                OwnerId = from.Owner.Id,
                Position = from.Position,
                Destination = to.Position,
                Cargo = cargo,
                NoFreighters = unitsNeeded,
                Speed = speed,
                ReturnSpeed = returnSpeed,
                SignalInterference = signalInterference
            };
        }
    }
}
