/*
 * Describes a cargo-carrying fleet trip from a player's station to a game event's hex to complete
 * that event. Create resolves the event and sets the formation's movement context. It then checks
 * the origin station and derives cargo space and the escort and strength modifiers from station
 * and formation stats. IsValid checks the trip against the event managers, Complete hands the
 * finished trip to FleetOperationManager, and Return builds a ReturnWithCargo mover for the way
 * back.
 */
using System;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects.Context;
using Prosper.Commons.Managers;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.Board;
using Prosper.GamePieces.Structures;
using Prosper.Managers;
using Starborne.Commons.Events.Movers;
using Starborne.Commons.Managers.Events;

namespace Starborne.Commons.Events.Movers
{
    [BsonIgnoreExtraElements]
    public class CompleteEvent : ACargoMover, IGameEventPerformer
    {
        [BsonElement("type")]
        private MovementType _type;

        [BsonElement("escrt")]
        public int EscortModifier { get; private set; }
        [BsonElement("str")]
        public double StrengthMultiplier { get; private set; }

        [BsonIgnore]
        public Player Owner
        {
            get { return Formation.Owner; }
        }


        /// <summary>
        /// Leaves every value at its default for the BSON serializer to fill.
        /// </summary>
        public CompleteEvent()
        { }

        public CompleteEvent(Formation formation, HexIndex from, HexIndex to, Cargo cargo, int escortModifier, double strengthMultiplier, MovementType type) : base(formation, from, to, cargo)
        {
            EscortModifier = escortModifier;
            StrengthMultiplier = strengthMultiplier;
            _type = type;
        }
        
        [BsonIgnore]
        public override MovementType Type
        {
            get
            {
                return _type;
            }
        }

        public override void Complete()
        {
            FleetOperationManager<CompleteEvent>.Complete(this);
        }

        public override IMover Return()
        {
            return new ReturnWithCargo(this);
        }

        public override MovementValidity IsValid()
        {
            var validity = base.IsValid();
            // The event checks run only after the base checks pass; otherwise the base result is
            // returned unchanged.
            if (validity == MovementValidity.Valid)
            {
                var gameEvent = GameEventManager.GetAt(this.Destination, this.Owner);
                if(gameEvent == null)
                {
                    return MovementValidity.ThereIsNoEventAtTheDesignatedLocation;
                }
                if (gameEvent.GetState() != GameEventState.Active)
                {
                    return MovementValidity.EventMustBeActiveToBeAbleToCompleteIt;
                }
                // Rejects a second completion of this destination by the same owner while one is
                // already under way; completions by other players there do not count.
                if(MovementEventManager.GetMovementEventsTo(Destination).Select(x => x.Mover).OfType<CompleteEvent>().Any(x => x.Owner == Owner))
                {
                    return MovementValidity.EventIsAlreadyBeingCompleted;
                }
                else if (!gameEvent.FulfillsRequirements(this))
                {
                    return MovementValidity.EventRequirementsAreNotFulfilled;
                }
                // A fleet event must be reached before it activates. With distance 10 and speed 2
                // the trip takes 5 hours, so the move is invalid if now plus 5 hours is later than
                // ActivateTime.
                if (gameEvent is FleetEvent)
                {
                    var fleetEvent = gameEvent as FleetEvent;
                    var timeToArrive = (float)(Destination.DistanceTo(Position) / this.Speed);
                    if (StarTime.Now.AddHours(timeToArrive) > fleetEvent.ActivateTime)
                    {
                        return MovementValidity.Invalid;
                    }
                }


                return MovementValidity.Valid;
            }
            return validity;
        }

        public static CompleteEvent Create(Formation formation, HexIndex missionPosition, GameEvent gameEvent = null)
        {
            var empire = EmpireManager.RuledByID(formation.Owner.Id);
            // Without an explicit event, the one the cell shows to the empire's ruler is used. If
            // there is none, the type stays CompleteEvent and both strength parts fall back to 1.
            if (gameEvent == null)
            {
                gameEvent = Cell.At(missionPosition).EventFor(empire.Ruler);
            }

            var type = MovementType.CompleteEvent;
            if (gameEvent != null)
            {
                type = GetMovementType(gameEvent.Type);
            }

            var movementContext = new MovementContext(type);
            // The context is applied before the station checks, so an ArgumentException below
            // leaves the formation with it already set.
            formation.SetMovementTypeContext(movementContext);
            var station = StationManager.At(formation.Position);

            if(station == null)
            {
                throw new ArgumentException(string.Format("There is no station at {0} and therefore the selected fleets cannot do this operation.", formation.Position.ToString()));
            }
            if(station.Owner != formation.Owner)
            {
                throw new ArgumentException(string.Format("Player {0} has no Structure at Position {1}", formation.Owner.Name, formation.Position.ToString()));
            }

            var cargo = GetCargo(station, gameEvent, formation.CargoCapacity);
            var strengthModifier = 1d;
            // The cast to int drops the fraction, so a stat of 2.7 gives an escort modifier of 2.
            var escortModifier = (int)station.Stats[Attrib.GE_REQUIRED_ESCORT_MODIFIER];

            var stationStrengthModifier = GetStationStrengthModifier(station, gameEvent);

            // Only missions and fleet events add the formation's own modifier to the station's.
            // For example, a station value of 0.25 plus a formation value of 1.0 gives 1.25, while
            // any other event keeps 1.
            if (gameEvent is Mission)          
            {
                var completeMissionStrengthModifier = formation.MissionEventStrengthModifier;
                strengthModifier = stationStrengthModifier + completeMissionStrengthModifier;
            }
            else if (gameEvent is FleetEvent)
            {
                var completeFleetEventStrengthModifier = formation.FleetEventStrenghtModifier;
                strengthModifier = stationStrengthModifier + completeFleetEventStrengthModifier;
            }


            return new CompleteEvent(formation, formation.Position, missionPosition, cargo, escortModifier, strengthModifier, type);
        }

        public static MovementType GetMovementType(GameEventType gameEventType)
        {
            if(gameEventType == GameEventType.StarMission)
            {
                return MovementType.CompleteStarMission;
            }
            return MovementType.CompleteEvent;
        }

        /// <summary>
        /// Picks the station's recommended-total stat by event type. A null station or event, or a
        /// type other than FleetEvent or Mission, gives 1.
        /// </summary>
        public static double GetStationStrengthModifier(Station station, GameEvent gameEvent)
        {
            if (station == null || gameEvent == null)
            {
                return 1;
            }
            var attr = Attrib.PLACEHOLDER_ATTRIBUTE;
            if(gameEvent.Type == GameEventType.FleetEvent)
            {
                attr = Attrib.GE_FLEETEVENT_RECOMMENDED_TOTAL_MODIFIER;
            }
            if(gameEvent.Type == GameEventType.Mission)
            {
                attr = Attrib.GE_MISSION_RECOMMENDED_TOTAL_MODIFIER;
            }

            if (attr == Attrib.PLACEHOLDER_ATTRIBUTE)
            {
                return 1;
            }
            return station.Stats[attr];
        }

        /// <summary>
        /// The cargo space is the formation's capacity, scaled by the station's star-mission cargo
        /// stat only for StarMission events: capacity 400 with a stat of 1.5 gives 600, and a null
        /// event keeps 400.
        /// </summary>
        public static Cargo GetCargo(Station originStation, GameEvent gameEvent, double formationCapacity)
        {
            var totalCargoSpace = (double)formationCapacity;
            var m = 1.0;

            if (gameEvent is StarMission)
            {
                m = originStation.Stats[Attrib.STAT_FLEET_STARMISSION_CARGO];
            }

            return new Cargo(totalCargoSpace * m);
        }
    }
}
