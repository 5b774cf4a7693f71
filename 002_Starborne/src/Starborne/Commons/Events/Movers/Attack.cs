/*
 * Assault mover that carries an empty Cargo so loot can be brought home: Return yields a
 * ReturnWithCargo built from this attack. Start and Complete hand the work to
 * FleetOperationManager<Attack>. IsValid adds rules about the departure station and the target on
 * top of the base formation checks.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Commons.Managers;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.GamePieces.Structures;
using Prosper.Messages;
using Starborne.Commons.Managers.Events;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Starborne.Commons.Events.Movers
{
    [BsonIgnoreExtraElements]
    public class Attack : ACargoMover, ICombatMover
    {
        [BsonElement("nId")]
        public int NotificationId { get; set; }

        public Attack(Formation formation, HexIndex from, HexIndex to)
            : base(formation, from, to, new Cargo()) { }


        [BsonIgnore]
        public override MovementType Type { get { return MovementType.Assault; } }

        public override void Complete()
        {
            FleetOperationManager<Attack>.Complete(this);
        }

        public CombatType CombatType { get { return CombatType.Assault; } }

        public override void Start()
        {
            base.Start();

            FleetOperationManager<Attack>.Start(this);
        }
        public override IMover Return()
        {
            return new ReturnWithCargo(this);
        }

        public override MovementValidity IsValid()
        {
        
            var baseResult = base.IsValid();
            // The extra checks run only when the base checks pass; otherwise the base failure is
            // returned unchanged.
            if (baseResult == MovementValidity.Valid)
            {
                var station = StationManager.At(this.Position);
                var cell = Prosper.Board.Cell.At(this.Destination);
                // Order of rules: the departure station must belong to the formation's owner, the
                // target cell must hold a station owned by someone else, that owner must not be
                // protected, and a protected attacker may hit only NPC-owned targets.
                if(station == null)
                    return MovementValidity.MustDepartFromOwnedStation;
                else if(station.Owner != this.Formation.Owner)
                    return MovementValidity.MustDepartFromOwnedStation;
                else if (!cell.HasStation)
                    return MovementValidity.DestinationHasNoStation;
                else if (station.Owner == cell.Owner)
                {
                    return cell.HasStation ? MovementValidity.YouCannotAttackYourOwnStation
                        : MovementValidity.YouCannotAttackYourOwnOutpost;
                }
                else if (cell.Owner.IsProtected())
                    return MovementValidity.TargetIsProtectedByESAProtection;
                else if (station.Owner.IsProtected() && !cell.Owner.IsNpc)
                    return MovementValidity.CannotAttackOtherPlayersWhileESAProtected;
            } // eo if base add
            // This returns Valid when every check above passed, or the base failure.
            return baseResult;
        }
    
    }
} 
