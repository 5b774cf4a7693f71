/*
 * Moves a formation from its current hex to a station hex, either its owner's station or another
 * player's that accepts docking. IsValid adds ownership and docking rules on top of the base mover
 * checks. IsStillValid repeats only the docking rules, and Return uses it to decide whether the
 * formation must travel back. Completion is handed to FleetOperationManager.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Board;
using Prosper.Commons.Managers;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.Managers;
using Starborne.Commons.Events.Movers;

namespace Starborne.Commons.Events.Movers
{
    [BsonIgnoreExtraElements]
    public class Deployment : AFormationMover
    {
        public Deployment(Formation formation, HexIndex from, HexIndex to) : base(formation, from, to, -1)
        {
        }

        [BsonIgnore]
        public override MovementType Type
        {
            get
            {
                return MovementType.Deployment;
            }
        }

        public override void Complete()
        {
            FleetOperationManager<Deployment>.Complete(this);
        }

        public override MovementValidity IsValid()
        {
            var validity = base.IsValid();

            if (validity == MovementValidity.Valid)
            {
                var from = Cell.At(this.Position);
                var to = Cell.At(this.Destination);

                // At least one end of the trip must be a cell of the formation's owner; a move
                // between two foreign cells is refused.
                if (from.Owner.Id != Formation.Owner.Id && to.Owner.Id != Formation.Owner.Id)
                {
                    return MovementValidity.CannotDeployFromForeignToForeignStructures;
                }


                if (to.HasStation)
                {
                    // Docking rules apply only to a station owned by someone else; the owner's own
                    // station passes this check.
                    if (to.Owner != this.Formation.Owner)
                    {
                        var relation = Formation.Owner.GetRelationsWith(to.Owner);
                        var restriction = to.Station.DockingRestriction;

                        // Each relation is compared against the station's restriction, which
                        // relies on the ordering of RestrictionType. Neutrals are refused from
                        // Neutral upward, confederates from Allied upward, and allies from Fellows
                        // upward; enemies are refused in every case, and any other relation
                        // passes.
                        switch (relation)
                        {
                            case Prosper.PlayerType.Neutral:
                                if (restriction >= Starborne.Players.RestrictionType.Neutral)
                                {
                                    return MovementValidity.DockingIsRestricted;
                                }
                                break;
                            case Prosper.PlayerType.Confederate:
                                if (restriction >= Starborne.Players.RestrictionType.Allied)
                                {
                                    return MovementValidity.DockingIsRestricted;
                                }
                                break;
                            case Prosper.PlayerType.Enemy:
                                return MovementValidity.DockingIsRestricted;
                            case Prosper.PlayerType.Ally:
                                if (restriction >= Starborne.Players.RestrictionType.Fellows)
                                {
                                    return MovementValidity.DockingIsRestricted;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // A destination without a station is refused whatever the relation.
                    return MovementValidity.DestinationHasNoStation;
                }
            }
            return validity;
        }

        /// <summary>
        /// Repeats IsValid's station and docking checks without the base checks or the
        /// foreign-to-foreign rule. Its result therefore follows the destination's state when it is
        /// called, including a changed owner, relation or restriction.
        /// </summary>
        public MovementValidity IsStillValid()
        {
            var to = Cell.At(this.Destination);

            if (to.HasStation)
            {
                if (to.Owner != this.Formation.Owner)
                {
                    var relation = Formation.Owner.GetRelationsWith(to.Owner);
                    var restriction = to.Station.DockingRestriction;

                    switch (relation)
                    {
                        case Prosper.PlayerType.Neutral:
                            if (restriction >= Starborne.Players.RestrictionType.Neutral)
                            {
                                return MovementValidity.DockingIsRestricted;
                            }
                            break;
                        case Prosper.PlayerType.Confederate:
                            if (restriction >= Starborne.Players.RestrictionType.Allied)
                            {
                                return MovementValidity.DockingIsRestricted;
                            }
                            break;
                        case Prosper.PlayerType.Enemy:
                            return MovementValidity.DockingIsRestricted;
                        case Prosper.PlayerType.Ally:
                            if (restriction >= Starborne.Players.RestrictionType.Fellows)
                            {
                                return MovementValidity.DockingIsRestricted;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                return MovementValidity.DestinationHasNoStation;
            }

            return MovementValidity.Valid;
        }

        public override IMover Return()
        {

            // When docking is no longer allowed, a ReturnMove takes the formation from the
            // destination back to its starting hex; null is returned while the destination still
            // accepts it.
            if (IsStillValid() != MovementValidity.Valid)
            {
                return new ReturnMove(Formation, this.Destination, this.Position, MovementType.Deployment);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The deployment starts from the formation's current position.
        /// </summary>
        public static Deployment Create(Formation formation, HexIndex destination)
        {
            return new Deployment(formation, formation.Position, destination);
        }
    }
}
