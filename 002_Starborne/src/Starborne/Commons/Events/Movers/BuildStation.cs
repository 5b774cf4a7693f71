/*
 * Mover that takes an industrial formation from an owned station to build a new station at the
 * destination, carrying the station recipe's resource cost as Cargo. HasReturn decides whether the
 * formation may come back: when it is false, Cancel and Return give null, so the movement cannot
 * be cancelled or returned. Start and Complete defer to FleetOperationManager<BuildStation>.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Commons.Managers;
using Prosper.GameEvents;
using Prosper.GamePieces.Structures;
using Starborne.Commons.Managers.Events;
using Starborne.GameRules.Structures;
using System;
using System.Linq;

namespace Starborne.Commons.Events.Movers
{
    [BsonIgnoreExtraElements]
    public class BuildStation : ACargoMover
    {

        [BsonIgnore]
        public override MovementType Type { get { return MovementType.BuildStation; } }

        public bool HasReturn { get; set; }

        public BuildStation(Formation formation, HexIndex from, HexIndex to, Cargo cargo, bool hasReturn = true)
            : base(formation, from, to, cargo)
        {
            this.HasReturn = hasReturn;
        }


        public override void Complete()
        {
            FleetOperationManager<BuildStation>.Complete(this);
        }


        public override void Start()
        {
            base.Start();

            FleetOperationManager<BuildStation>.Start(this);
        }

        public override IMover Return()
        {
            return this.Cancel();
        }

        public override IMover Cancel()
        {
            // Null tells callers there is no way back; MovementEvent.CanCancel reads it as not
            // cancellable.
            if (this.HasReturn)
                return new ReturnWithCargo(this);
            return null;
        }

        public override MovementValidity IsValid()
        {
            var baseResult = base.IsValid();
            if (baseResult == MovementValidity.Valid)
            {
                var station = Prosper.GamePieces.Structures.StationManager.At(this.Position);
                var cell = Prosper.Board.Cell.At(this.Destination);
                
                if (station == null || station.Owner.Id != this.Formation.Owner.Id )
                    return MovementValidity.MustDepartFromOwnedStation;
                // each structure expends 10 star points
                // so a player cannot complete this structure until they have the star points to complete it
                else if (EmpireManager.RuledBy(station.Owner).ExpansionPointsUnused < 10)
                    return MovementValidity.InsufficientStarPointsToCompleteConstruction;
                // The event is looked up for the formation's owner, and only an Active state
                // blocks; any other state, or no event, lets construction go ahead.
                var gameEvent = Prosper.Board.Cell.At(this.Destination).EventFor(this.Formation.Owner);
                if(gameEvent != null && gameEvent.GetState() == GameEventState.Active)
                    return MovementValidity.CannotConstructOnAnActiveEvent;
                else if (!StructureType.Station.CanBePlacedOn(cell, this.Formation.Owner))
                    return MovementValidity.DestinationIncompatible;
                else if (this.Formation.All(u => u.Type != UnitType.Industrial))
                    return MovementValidity.IndustrialFleetIsRequiredToCompleteConstruction;
                else if (!station.Affords(this.Cargo.Resources))
                    return MovementValidity.InsufficientResources;
                else if (this.Cargo.IsInsufficient)
                    return MovementValidity.InsufficientCargoCapacity;
            } // eo if base valid
            return baseResult;
        }
        

        public static BuildStation Create(Formation builders, HexIndex destination, bool hasReturn = true)
        {
            // The cost comes from the fixed station recipe. Unlike BuildOutpost.Create, the
            // capacity is the formation's raw cargo capacity with no station multiplier.
            var cost = StationRules.GetRecipe(StationType.Station).GetResourceCost();
            var cargo = new Cargo(builders.CargoCapacity, cost);
            // Departure is the builders' current position.
            return new BuildStation(builders, builders.Position, destination, cargo, hasReturn);

        } // eo BuildStation


    } // eo BuildStation class
}
