/*
 * Sends scouts against an outpost owned by another player. IsValid checks in turn: the base rules,
 * that a scout is present, that there is an outpost at the destination, that it isn't the player's
 * own, and that its owner isn't protected. Return sends a plain ReturnMove, and Complete goes to
 * FleetOperationManager.
 */
using System.Linq;
using Prosper;
using Prosper.Commons.Managers;
using Prosper.Entities.Outposts;
using Prosper.GamePieces.Structures;

namespace Starborne.Commons.Events.Movers
{
    public class Sabotage : AFormationMover
    {
        public override MovementType Type
        {
            get
            {
                return MovementType.Sabotage;
            }
        }

        public override void Complete()
        {
            FleetOperationManager<Sabotage>.Complete(this);
        }

        public Sabotage() { }
        public Sabotage(Formation formation, HexIndex from, HexIndex to) : base(formation, from, to, -1) {}
        public override IMover Return()
        {
            // The return uses the default original type, Deployment, so its Type is Return |
            // Deployment and not Sabotage.
            return new ReturnMove(Formation, Destination, Position);
        }
        public override MovementValidity IsValid()
        {
            MovementValidity baseReqs = base.IsValid();
            if (baseReqs != MovementValidity.Valid)
                return baseReqs;

            // At least one Scout unit is needed; other units may come along.
            if (Formation.All(f => f.Type != Prosper.UnitType.Scout))
                return MovementValidity.ScoutsRequiredToPerformOperation;
            // A null Outpost on the destination cell means there is nothing to sabotage.
            Outpost o = Prosper.Board.Cell.At(Destination).Outpost;
            if (o == null)
                return MovementValidity.DestinationHasNoOutpost;
            if (o.Owner == Owner)
                return MovementValidity.CannotSabotageOwnOutpost;
            // Outposts of protected owners can't be targeted.
            if (o.Owner.IsProtected())
                return MovementValidity.TargetIsProtectedByESAProtection;

            return MovementValidity.Valid;
        }

        public static Sabotage Create(Formation formation, HexIndex target)
        {
            return new Sabotage(formation, formation.Position, target);
        }
    }
}
