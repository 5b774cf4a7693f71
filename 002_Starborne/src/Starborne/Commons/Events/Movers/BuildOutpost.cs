/*
 * Mover that sends an industrial formation from an owned station to an empty cell in that
 * station's influence area to build an outpost of the Blueprints type, carrying the build cost as
 * Cargo. Create prices the outpost and sizes cargo capacity with station multipliers. IsValid
 * checks a new order, including outposts of the same type already on their way from this station.
 * IsStillValid repeats the placement rules without the base, industrial, resource and cargo
 * checks. Start and Complete defer to FleetOperationManager<BuildOutpost>, and both Return and
 * Cancel send the formation back with its cargo.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects.Context;
using Prosper.Board;
using Prosper.Commons.Managers;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.GamePieces.Structures;
using Starborne.Commons.Managers.Events;
using System;
using System.Linq;

namespace Starborne.Commons.Events.Movers
{
    [BsonIgnoreExtraElements]
    public class BuildOutpost : ACargoMover
    {

        public OutpostType Blueprints { get; set; }
        public int SubIndex { get; set; }

        public BuildOutpost() { }

        public BuildOutpost(Formation formation, HexIndex from, HexIndex to, Cargo cargo, OutpostType outpostType)
            : base(formation, from, to, cargo)
        {
            this.Blueprints = outpostType;
            this.Cargo = cargo;
        }

        [BsonIgnore]
        public override MovementType Type { get { return MovementType.BuildOutpost; } }


        public override void Complete()
        {
            FleetOperationManager<BuildOutpost>.Complete(this);
        }
        public override void Start()
        {
            FleetOperationManager<BuildOutpost>.Start(this);
        }

        public override IMover Return()
        {
            // Return reuses Cancel, so either way the formation comes home with its cargo.
            return this.Cancel();
        }

        public override IMover Cancel()
        {
            return new ReturnWithCargo(this);
        }

        public override double Speed
        {
            get
            {
                // With a base speed of 10 and a station outpost-operation speed stat of 1.5, the
                // speed is 15. With no station at Position, the base speed is used unchanged.
                var baseValue = base.Speed;
                var station = StationManager.At(this.Position);
                if (station != null)
                    baseValue *= station.Stats[Prosper.Attrib.STAT_FLEET_OUTPOSTOPERATION_SPD];
                return baseValue;
            }
        }

        public MovementValidity IsStillValid()
        {
            var station = StationManager.At(this.Position);
            var cell = Cell.At(this.Destination);
            // Ownership is compared by player id rather than by Player object. The first failing
            // rule in this chain is returned.
            if (station == null || station.Owner.Id != this.Formation.Owner.Id)
                return MovementValidity.MustDepartFromStationToConstructOutpost;
            else if (this.Blueprints.IsUniquePerPlayer() && EmpireManager.RuledBy(station.Owner)
                .Stations.Any(x => x.Outposts.Any(y => y.OPType == this.Blueprints)))
                return MovementValidity.OutpostIsUnique;
            else if (!station.CanBuild(this.Blueprints))
                return MovementValidity.OutpostTypeCountPerStationReached;
            else if (!station.InfluenceArea.Contains(this.Destination))
                return MovementValidity.DestinationOutsideStationsSphereOfInfluence;
            else if (cell.HasStructure)
                return MovementValidity.DestinationIncompatible;
            else if (!((StructureType)this.Blueprints).CanBePlacedOn(cell, this.Formation.Owner))
                return MovementValidity.DestinationIncompatible;
            else if (EmpireManager.RuledBy(station.Owner).ExpansionPointsUnused < 1)
                return MovementValidity.InsufficientStarPointsToCompleteConstruction;
            return MovementValidity.Valid;
        }

        public override MovementValidity IsValid()
        {
            var baseResult = base.IsValid();
            if (baseResult == MovementValidity.Valid)
            {
                var station = StationManager.At(this.Position);
                var cell = Cell.At(this.Destination);
                if (station == null || station.Owner.Id != this.Formation.Owner.Id )
                    return MovementValidity.MustDepartFromOwnedStation;
                else if (this.Blueprints.IsUniquePerPlayer() && EmpireManager.RuledBy(station.Owner)
                    .Stations.Any(x => x.Outposts.Any(y => y.OPType == this.Blueprints)))
                    return MovementValidity.OutpostIsUnique;
                // This counts BuildOutpost movements of the same blueprint already leaving this
                // Position. The cast relies on each movement of type BuildOutpost having a
                // BuildOutpost mover.
                var outpostsMoving = 
                    Starborne.Commons.Managers.Events.MovementEventManager.GetMovementEventsFrom(this.Position)
                    .Count(m=> m.Type == MovementType.BuildOutpost && ((BuildOutpost)m.Mover).Blueprints == this.Blueprints);
                var maxOfType = station.MaxOfType(this.Blueprints);
                // && binds tighter than ||. With a maximum of 3, 2 already built and 1 moving, 1 +
                // 2 >= 3, so the order is rejected. With none moving, only CanBuild decides.
                if (!station.CanBuild(this.Blueprints) || outpostsMoving > 0 && outpostsMoving + station.CountOutpostsOfType(this.Blueprints) >= maxOfType)
                    return MovementValidity.OutpostTypeCountPerStationReached;
                else if (EmpireManager.RuledBy(station.Owner).ExpansionPointsUnused < 1)
                    return MovementValidity.InsufficientStarPointsToCompleteConstruction;
                else if (!station.InfluenceArea.Contains(this.Destination))
                    return MovementValidity.DestinationOutsideStationsSphereOfInfluence;
                else if (cell.HasStructure)
                    return MovementValidity.DestinationIncompatible;
                else if (!((StructureType)this.Blueprints).CanBePlacedOn(cell, this.Formation.Owner))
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


        public static BuildOutpost Create(Formation builders, OutpostType blueprints, HexIndex position, Station supplier)
        {
            // The base price from OutpostStats is scaled by the supplier's outpost build cost
            // multiplier.
            var cost = new OutpostStats(supplier, position, blueprints).GetCost();

            cost *= supplier.Stats[Prosper.Attrib.STAT_OP_BUILDCOST];

            
            // Capacity is boosted by the station at the builders' position, which may be a
            // different station from supplier.
            var capacity = builders.CargoCapacity;
            var station = StationManager.At(builders.Position);
            if (station != null)
                capacity *= station.Stats[Prosper.Attrib.STAT_FLEET_OUTPOSTOPERATION_CARGO];
            var cargo = new Cargo(capacity, cost);
            // Departure is always the formation's current position.
            return new BuildOutpost(builders, builders.Position, position, cargo, blueprints);
        } // eo BuildOutpost



    } // eo BuildOutpost class
}
