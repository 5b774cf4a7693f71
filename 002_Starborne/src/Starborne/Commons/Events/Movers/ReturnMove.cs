/*
 * Brings a formation home after another operation. It remembers the original movement type and
 * joins it to the Return flag in Type. It moves at the speed of the slowest unit, and IsValid
 * checks units plus the docking rules at the destination. Return and Cancel both give null, so a
 * return can't be turned around.
 */
using System;
using Prosper;
using Prosper.Commons.Managers;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Commons.Events.Movers
{
    public class ReturnMove : AFormationMover, IReturnMover
    {
        /// <summary>
        /// Combined into Type, so handlers can tell which operation this return follows.
        /// </summary>
        public MovementType OriginalType { get; set; }
        public ReturnMove(Formation formation, HexIndex from, HexIndex to, MovementType originalType = MovementType.Deployment) :
            base(formation, from, to, -1)
        {
            OriginalType = originalType;
        }
        /// <summary>
        /// The original route is reversed: the new start is the original Destination, and the end
        /// is the original Position.
        /// </summary>
        public ReturnMove(AFormationMover originalMover) :
            base(originalMover.Formation, originalMover.Destination, originalMover.Position, -1)
        {
            OriginalType = originalMover.Type;
        }
        [BsonIgnore]
        public override double Speed
        {
            get
            {
                // Uses the lowest unit speed, so the formation moves at its slowest member's pace,
                // scaled by the formation's speed modifier.
                return Stats.GetAttributeWithMinValue(Prosper.Attrib.UNIT_SPD, true) * Formation.SpeedModifier;
            }
        }
        [BsonIgnore]
        public override MovementType Type
        {
            get
            {
                // A bitwise OR, so the value keeps both the Return flag and the original operation
                // flag, for example Return | Recon.
                return MovementType.Return | OriginalType;
            }
        }

        public override void Complete()
        {
            FleetOperationManager<ReturnMove>.Complete(this);
        }

        public override void Start()
        {
            // Base start logic runs before the manager registers the return.
            base.Start();
            FleetOperationManager<ReturnMove>.Start(this);
        }
        public override IMover Return()
        {
            return null;
        }
        public override IMover Cancel()
        {
            return null;
        }
        public override MovementValidity IsValid()
        {
            // Both a null formation and one with no units give NoUnits.
            if (Formation == null)
            {
                return MovementValidity.NoUnits;
            }
            if (Formation.Count == 0)
            {
                return MovementValidity.NoUnits;
            }
            Prosper.Board.Cell d = Prosper.Board.Cell.At(Destination);
            // Docking rules apply only when the destination structure belongs to someone else; the
            // player's own structure is always open.
            if (d.HasStructure && d.Owner.Id != OwnerId)
            {
                var t = d.Structure.DockingRestriction;
                // Enemies are always refused. Neutral, confederate and allied players are refused
                // when the structure's restriction is above Enemy, Neutral or Confederate in turn.
                // Any other relation passes.
                var relationship = d.Owner.GetRelationsWith(Formation.Owner);
                switch(relationship)
                {
                    case Prosper.PlayerType.Enemy:
                        return MovementValidity.DockingIsRestricted;
                    case Prosper.PlayerType.Neutral:
                        if(t > Starborne.Players.RestrictionType.Enemy) return MovementValidity.DockingIsRestricted;
                        break;
                    case Prosper.PlayerType.Confederate:
                        if(t > Starborne.Players.RestrictionType.Neutral) return MovementValidity.DockingIsRestricted;
                        break;
                    case Prosper.PlayerType.Ally:
                        if (t > Starborne.Players.RestrictionType.Confederate) return MovementValidity.DockingIsRestricted;
                        break;
                }
            }
            return MovementValidity.Valid;
        }

        public static ReturnMove From(AFormationMover mover)
        {
            return new ReturnMove(mover);
        }
    }
}
