/*
 * Abstract base for movers that send a Formation from Position to Destination. Subclasses supply
 * the movement Type and Complete and may override Start, Return, Cancel, Speed and IsValid. The
 * BsonKnownTypes list lets the Mongo driver restore the concrete subclass when a stored mover is
 * read back. Stats are built on first use from the formation, with a movement context that points
 * back at this mover, and Speed reads the unit speed attribute from them.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes.Effects.Context;
using Prosper.Board;
using Starborne.Commons.Attributes;
using Starborne.Commons.Managers.Events;
using System;
using System.Linq;

namespace Starborne.Commons.Events.Movers
{
    [BsonKnownTypes(typeof(Deployment),
        typeof(Attack), typeof(Raid), typeof(Scan), typeof(Recon), typeof(CompleteEvent),
        typeof(BuildStation), typeof(BuildOutpost), typeof(OutpostUpgrade),
        typeof(ReturnMove), typeof(ReturnWithCargo)
        )]
    public abstract class AFormationMover : IMover
    {

        [BsonElement("formation")]
        public Formation Formation { get; set; }

        [BsonElement("position")]
        public HexIndex Position { get; set; }

        [BsonElement("destination")]
        public HexIndex Destination { get; set; }

        [BsonElement("ownerId")]
        public short OwnerId { get; set; }


        [BsonIgnore]
        public Player Owner
        {
            get { return this.Formation.Owner; }
        }

        public abstract MovementType Type { get; }

        [BsonIgnore]
        private FormationStats _stats;

        [BsonIgnore]
        public FormationStats Stats
        {
            get
            {
                // Nothing in this class resets _stats, so if Formation is replaced after the first
                // access, the stats built from the earlier formation are kept.
                if (this._stats == null)
                {
                    this._stats = new FormationStats(this.Formation);
                    this._stats.SetMovementContext(new MovementContext(this));
                }
                return this._stats;
            }
        }

        protected AFormationMover() { }

        protected AFormationMover(Formation formation, HexIndex from, HexIndex to, short ownerId = -1)
        {
            this.Formation = formation;
            this.Position = from;
            this.Destination = to;
            // A negative ownerId, which includes the default -1, means the id is taken from the
            // formation's owner, so formation must not be null here.
            this.OwnerId = ownerId < 0 ? formation.Owner.Id : ownerId;
        }

        [BsonIgnore]
        public virtual double Speed { get { return this.Stats.GetAttributeWithMinValue(Prosper.Attrib.UNIT_SPD); } }
        [BsonIgnore]
        public double SignalInterference { get { return this.Formation.SignalInterference; } }


        public virtual void Start() { }

        public virtual IMover Return() { return null; }

        /// <summary>
        /// By default a cancel turns into a plain return move. Overrides return null for movements
        /// that cannot be cancelled, and MovementEvent.CanCancel treats null as not cancellable.
        /// </summary>
        public virtual IMover Cancel() { return new ReturnMove(this); }

        public abstract void Complete();
        

        public virtual MovementValidity IsValid()
        {
            // Checks run in order and the first failure is returned. The null and empty checks
            // have to come before First() below, which throws on an empty sequence.
            if (this.Formation == null)
                return MovementValidity.NoUnits;

            if (this.Formation.Count == 0)
                return MovementValidity.NoUnits;

            // is at least one fleet moving?
            if (this.Formation.Any(f => f.IsMoving))
                return MovementValidity.SpecifiedFleetNotFoundAtDepartureLocation;

            // prevent empty fleets...
            if (this.Formation.Any(u => u.Count == 0))
                return MovementValidity.SpecifiedFleetIsEmpty;

            if (this.Position == HexIndex.Unknown)
                return MovementValidity.UnknownDepartureLocation;
            if (this.Formation.Position != this.Position)
                return MovementValidity.SpecifiedFleetNotFoundAtDepartureLocation;

            // is this fleet valid (source to validate against)
            var player = this.Formation.First().Owner;
            // An owner of Player.None on the first fleet is rejected the same way as mixed owners.
            if (player == Player.None || this.Formation.Any(x => x.Owner != player))
                return MovementValidity.FleetsMustBelongToSamePlayer;
            return MovementValidity.Valid; // no errors;
        } // eo IsValid




    } // eo  AFormationMover class
}
