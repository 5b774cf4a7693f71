/*
 * Sends an industrial formation from a station to an outpost that station supplies, to upgrade,
 * repair, recycle or otherwise work on it, carrying the needed resources and card materials.
 * Create works out the cost and recipe, and IsValid checks the departure cell, the target outpost
 * and cargo room, with rules that depend on UPType. Start and Complete hand the mover to
 * FleetOperationManager, while Return and Cancel send the same load home as a ReturnWithMaterials.
 * Speed and CargoSpace are both scaled by the outpost-operation stats of a station at the
 * departure hex, if there is one.
 */
using System;
using System.Linq;
using Prosper;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Board;
using Prosper.Commons.Managers;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.GameRules.Structures;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;

namespace Starborne.Commons.Events.Movers
{

    [BsonIgnoreExtraElements]
    public class OutpostUpgrade : AFormationMover
    {
        /// <summary>
        /// Leaves UPType, Resources and Materials at their defaults; only the other constructor
        /// fills them.
        /// </summary>
        [Obsolete("Please use a proper constructor if at all possible")]
        public OutpostUpgrade() { }

        /// <summary>
        /// Resources and Materials are the load carried out; Cancel hands exactly these values to
        /// the return trip.
        /// </summary>
        public OutpostUpgrade(Formation formation, HexIndex from, HexIndex to, OutpostUpgradeType upgradeType, DynamicResource cost, CardLoad cards) :
            base(formation, from, to, -1)
        {
            UPType = upgradeType;
            Resources = cost;
            Materials = cards;
        }

        [BsonIgnore]
        public override MovementType Type { get { return MovementType.UpgradeOutpost; } }

        public OutpostUpgradeType UPType { get; set; }

        public DynamicResource Resources { get; set; }

        public CardLoad Materials { get; set; }

        public override void Complete()
        {
            // Completion and start are run by the shared manager for this mover type, so this
            // class only holds the data and the rules.
            FleetOperationManager<OutpostUpgrade>.Complete(this);
        }
        public override void Start()
        {
            FleetOperationManager<OutpostUpgrade>.Start(this);
        }

        public override IMover Return()
        {
            // Returning and cancelling are the same here: both bring the carried resources and
            // materials back.
            return Cancel();
        }

        public override IMover Cancel()
        {
            // The route is reversed (Destination becomes the start, Position the end), and Type
            // passes UpgradeOutpost as the original movement type.
            return new ReturnWithMaterials(Formation, Destination, Position, Resources, Materials, Type);
        }

        public override MovementValidity IsValid()
        {
            // Base rules run first, so their failure code wins over any rule below.
            MovementValidity baseReqs = base.IsValid();
            if (baseReqs != MovementValidity.Valid)
            {
                return baseReqs;
            }

            Cell departure = Cell.At(Position);
            Cell target = Cell.At(Destination);

            // At least one Industrial unit is needed; an empty formation also fails this check.
            if (Formation.All(u => u.Type != UnitType.Industrial))
            {
                return MovementValidity.IndustrialFleetIsRequiredToUpgradeOutpost;
            }
            if (!departure.HasStation)
            {
                return MovementValidity.MustDepartFromOwnedStation;
            }

            if (target.HasOutpost)
            {
                Station supply = departure.Station;
                Outpost targetOutpost = target.Outpost;
                var outpostUpgradeCost = Resources;

                // The outpost must be supplied by the very station the fleet leaves from, not just
                // any station at the departure hex.
                if (targetOutpost.Station.Id != supply.Id)
                {
                    return MovementValidity.MustDepartFromOwnedStation;
                }
                // Only one outpost-upgrade movement may be inbound to a cell at a time, whoever
                // sent it.
                if (target.Incoming.Any(m => m.Mover.Type == MovementType.UpgradeOutpost))
                {
                    return MovementValidity.AnUpgradeIsAlreadyInbound;
                }

                if (UPType == OutpostUpgradeType.Upgrade)
                {
                    if (!targetOutpost.IsOperational)
                    {
                        return MovementValidity.OutpostIsDisabled;
                    }
                    if (targetOutpost.Level >= OutpostRules.GetMaxOutpostLevel())
                    {
                        return MovementValidity.CannotUpgradeOutpostPastMaxLevel;
                    }
                    // Resources already has deuterium removed by Create, so deuterium never takes
                    // cargo room here.
                    if (CargoSpace < outpostUpgradeCost.Total)
                    {
                        return MovementValidity.InsufficientCargoCapacity;
                    }
                    if (!supply.Affords(outpostUpgradeCost))
                    {
                        return MovementValidity.InsufficientResources;
                    }
                    var owner = supply.Owner;
                    // A null CardLoad counts as missing materials instead of throwing in the check
                    // below.
                    if (Materials == null)
                        return MovementValidity.InsufficientMaterials;
                    // Each card in the recipe must be held in at least the required count in the
                    // station owner's inventory; an empty recipe passes.
                    if (!Materials.Load.All(k => owner.Inventory.GetCardCount(k.Key) >= k.Value))
                    {
                        return MovementValidity.InsufficientMaterials;
                    }

                }
                else if (UPType == OutpostUpgradeType.Repair)
                {
                    // Repair is only for an outpost that is both non-operational and damaged,
                    // checked in that order.
                    if (targetOutpost.IsOperational)
                    {
                        return MovementValidity.OutpostIsOperational;
                    }
                    if (!targetOutpost.IsDamaged)
                    {
                        return MovementValidity.OutpostDoesNotRequireRepairs;
                    }
                    if (CargoSpace < outpostUpgradeCost.Total)
                    {
                        return MovementValidity.InsufficientCargoCapacity;
                    }
                    if (!departure.Station.Affords(outpostUpgradeCost))
                    {
                        return MovementValidity.InsufficientResources;
                    }
                }
                else
                {
                    if (UPType == OutpostUpgradeType.Recycle)
                    {
                        // Recycling is allowed only at level 1 or below, and only when no fleet is
                        // stationed on the cell.
                        if (targetOutpost.Level > 1)
                        {
                            return MovementValidity.CanNotRecycleOutpostAboveFirstLevel;
                        }

                        if (target.StationaryFleets.Any())
                        {
                            return MovementValidity.CanNotRecycleOccupiedOutpost;
                        }
                    }
                    else if (targetOutpost.Level <= 1)
                    {
                        return MovementValidity.CannotDowngradePastLevelZero;
                    }

                    // For these non-upgrade types the cargo needed is what comes back, the
                    // outpost's cost without deuterium times the reclamation scale. For example, a
                    // 1000-total cost with a scale of 0.5 needs 500 cargo room. Only this local
                    // value changes, not Resources.
                    OutpostStats outpostStat = new OutpostStats(targetOutpost);
                    outpostUpgradeCost = outpostStat.GetCost().ExceptDeuterium * OutpostRules.GetResourceReclamationScale();
                    if (CargoSpace < outpostUpgradeCost.Total)
                    {
                        return MovementValidity.InsufficientCargoCapacity;
                    }
                }
            }
            else
            {
                return MovementValidity.DestinationHasNoOutpost;
            }

            return MovementValidity.Valid;
        }

        public override double Speed
        {
            get
            {
                // With no station at the departure hex, the base speed is used; otherwise it is
                // multiplied, for example 10 × 1.2 = 12.
                double speed = base.Speed;
                Station station = StationManager.At(Position);
                if (station != null)
                {
                    speed *= station.Stats[Attrib.STAT_FLEET_OUTPOSTOPERATION_SPD];
                }

                return speed;
            }
        }
        public double CargoSpace
        {
            get
            {
                // Cargo room is scaled the same way as Speed, by the station's outpost-operation
                // cargo stat.
                double cargo = Formation.CargoCapacity;
                Station station = StationManager.At(Position);
                if (station != null)
                {
                    cargo *= station.Stats[Attrib.STAT_FLEET_OUTPOSTOPERATION_CARGO];
                }

                return cargo;
            }
        }

        /// <summary>
        /// Only the Upgrade type gets a cost and a material recipe; other types start with
        /// DynamicResource.None and an empty CardLoad.
        /// </summary>
        public static OutpostUpgrade Create(Formation formation, OutpostUpgradeType type, Outpost target)
        {
            var cost = DynamicResource.None;
            var materials = new CardLoad();

            if (type == OutpostUpgradeType.Upgrade)
            {
                // Cost and recipe are for the next level. The base cost is scaled by the
                // upgrade-cost stat worked out from the station's stats and the builders' effects.
                int level = target.Level + 1;
                var attrib = Calculator(formation, target.Station, target.OPType, level);
                cost = target.CostFor(level) * attrib.GetAttribute(Attrib.STAT_OP_UPGRCOST);
                materials.Load = target.Definition.GetUpgradeRecipeAtLevel(level).GetDictionary();
            }

            // The fleet leaves from its current position, and deuterium is removed from the cost
            // here.
            return new OutpostUpgrade(formation, formation.Position, target.Position, type, cost.ExceptDeuterium, materials);
        }


        /// <summary>
        /// The station's stats are the base values, the formation's local-range effects are applied
        /// on top, and the context gives the outpost type so type-specific effects can match.
        /// </summary>
        public static StatCollection Calculator(Formation builders, Station supplier, OutpostType type, int level)
        {
            return new StatCollection
            {
                Context = new OutpostUpgradeContext {
                    Type = type
                },
                BaseValues = supplier.Stats,
                Effects = builders.GetEffectsAtRange(EffectRange.Local)
            };
        }
    }
}
