/*
 * A freighter trade run between two trade posts with different owners, not tied to a Formation.
 * Create works out the outbound speed, return speed and signal interference from the departing
 * station's freighter stats and local effects. IsValid checks both ends, that a mission is
 * available and that no trade is already running. Return turns the run into a ReturnFromTrade that
 * carries Reward and Offering.
 */
using System.Linq;
using Prosper;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Commons.Managers;
using Prosper.Entities.Outposts;
using Starborne.Commons.Managers.Events;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Stations;
using Prosper.Attributes;

namespace Starborne.Commons.Events.Movers
{
    public class Trade : IMover, ITradePerformer
    {
        [BsonIgnore]
        public MovementType Type { get { return MovementType.Trade; } }
        public HexIndex Position { get; set; }
        public HexIndex Destination { get; set; }
        public double Speed { get; set; }

        /// <summary>
        /// Worked out in Create under the return movement type, so the return trip uses it as
        /// given.
        /// </summary>
        public double ReturnSpeed { get; set; }
        public double SignalInterference { get; set; }
        public short OwnerId { get; set; }
        [BsonIgnore]
        public HexIndex Origin { get { return Position; } }
        [BsonIgnore]
        public HexIndex Target { get { return Destination; } }

        /// <summary>
        /// Reward and Offering are not set by Create; Return copies them unchanged into
        /// ReturnFromTrade.
        /// </summary>
        public double Reward { get; set; }

        public double Offering { get; set; }
        public void Start()
        {
            FleetOperationManager<Trade>.Start(this);
        }
        public void Complete()
        {
            FleetOperationManager<Trade>.Complete(this);
        }
        /// <summary>
        /// The return trip reverses the route and uses the speed worked out in advance for the
        /// return leg. OwnerId is carried over.
        /// </summary>
        public IMover Return()
        {
            return new ReturnFromTrade
            {
                Position = Destination,
                Destination = Position,
                Speed = ReturnSpeed,
                OwnerId = OwnerId,
                Reward = Reward,
                Offering = Offering
            };
        }
        public IMover Cancel()
        {
            return null;
        }
        public MovementValidity IsValid()
        {
            Prosper.Board.Cell dep = Prosper.Board.Cell.At(Position);
            Prosper.Board.Cell arrival = Prosper.Board.Cell.At(Destination);
            // The departure checks come first, so a bad start is reported before a bad
            // destination.
            if (!dep.HasOutpost)
                return MovementValidity.MustTradeFromAnOwnedTradePost;
            if (dep.Outpost.OPType != OutpostType.TradePost)
                return MovementValidity.MustTradeFromAnOwnedTradePost;
            if (!arrival.HasOutpost)
                return MovementValidity.DestinationIsNotATradePost;
            if (arrival.Outpost.OPType != OutpostType.TradePost)
                return MovementValidity.DestinationIsNotATradePost;
            // Posts with the same owner can't trade with each other.
            if (arrival.Owner == dep.Owner)
                return MovementValidity.CannotTradeWithOwnTradePost;
            // The As<TradePost> cast comes only after the type check has confirmed a trade post.
            if (!dep.Outpost.As<TradePost>().HasMission)
                return MovementValidity.NoTradeMissionAvailable;
            // A trade that the departing post's owner already has at the departure hex blocks a
            // new one.
            if (MovementEventManager.GetMovementEventsAt(Position).Any(m => m.Mover.Type == MovementType.Trade && m.Player == dep.Owner))
                return MovementValidity.TradeFleetIsAlreadyInbound;
            return MovementValidity.Valid;
        }

        public static Trade Create(HexIndex a, HexIndex b)
        {
            // Hex a is the departing trade post; its supplying station gives the freighter stats,
            // effects and owner.
            Outpost outpost = Outpost.At(a);
            Station station = outpost.Station;
            UnitOperationContext context = new UnitOperationContext
            {
                UnitType = Prosper.UnitType.Freighter,
                Count = 1,
                MovementType = MovementType.Trade
            };
            // Effects are the station's local effects aimed at Freighters, read for one freighter
            // in the context of a Trade movement.
            StatCollection stats = new StatCollection
            {
                BaseValues = station.Garrison.GetUnit(Prosper.UnitType.Freighter).Stats,
                Context = context,
                Effects = station.GetEffectsAtRange(EffectRange.Local, EffectTarget.Freighter)
            };

            // Speed is the freighter speed stat times the global unit speed modifier, for example
            // 10 × 1.5 = 15.
            double speed = stats.GetAttribute(Attrib.UNIT_SPD) * Prosper.GameRules.UnitSpeedModifier;
            double sigInt = stats.GetAttribute(Attrib.UNIT_SIGINT);

            // The context object that stats holds is changed after the outbound values are read,
            // so the second speed read applies effects for ReturnFromTrade; signal interference
            // stays the outbound value.
            context.MovementType = MovementType.ReturnFromTrade;
            double returnSpeed = stats.GetAttribute(Attrib.UNIT_SPD) * Prosper.GameRules.UnitSpeedModifier;

            return new Trade
            {
                OwnerId = station.Owner.Id,
                Position = a,
                Destination = b,
                Speed = speed,
                ReturnSpeed = returnSpeed,
                SignalInterference = sigInt,
            };
        }
    }
}
