/*
 * Models a raid, in which a formation carries cargo from its own station's cell to another
 * player's station. Creation sizes the cargo from formation stats read in a raid context. Travel
 * speed scales with a stat of the station at the current position. Starting and completing go
 * through the shared fleet operation manager, and returning yields a cargo-carrying return
 * movement.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes.Effects.Context;
using Prosper.Board;
using Prosper.Commons.Managers;
using Prosper.Entities;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.Commons.Attributes;

namespace Starborne.Commons.Events.Movers
{
  [BsonIgnoreExtraElements]
  public class Raid : ACargoMover, ICombatMover
  {
    [BsonElement("nId")]
    public int NotificationId { get; set; }
    public Raid(Formation formation, HexIndex from, HexIndex to, Cargo cargo)
        : base(formation, from, to, cargo)
    {

    }
    [BsonIgnore]
    public override MovementType Type { get { return MovementType.Raid; } }
    public CombatType CombatType { get { return CombatType.Raid; } }
    public override void Complete()
    {
      FleetOperationManager<Raid>.Complete(this);
    }

    public override IMover Return()
    {
      return new ReturnWithCargo(this);
    }

    public override MovementValidity IsValid()
    {
      // Checks run in order and the first failure is returned, so the base movement rules take
      // precedence over the raid rules.
      var result = base.IsValid();
      if (result != MovementValidity.Ok)
        return result;

      var pos = Cell.At(Position);
      var dest = Cell.At(Destination);
      
      // Only stations can be raided. Outposts and empty cells are rejected, and a station with the
      // same owner as the origin cell counts as the player's own.
      if (dest.HasStation)
      {
        if (dest.Owner == pos.Owner)
          return MovementValidity.YouCannotRaidYourOwnStation;
        if (pos.Owner != Formation.Owner)
          return MovementValidity.CannotRaidFromThisLocation;
        if (dest.Owner.IsProtected())
          return MovementValidity.TargetIsProtectedByESAProtection;
      } else if (dest.HasOutpost)
        return MovementValidity.CannotRaidOutposts;
      else
        return MovementValidity.DestinationIsEmpty;

      // By here the origin owner equals the formation owner, so a protected raider may still
      // target NPC-owned stations.
      if(pos.Owner.IsProtected() && !dest.Owner.IsNpc)
        return MovementValidity.CannotAttackOtherPlayersWhileESAProtected;

      return result;
    }
    public override double Speed
    {
      get
      {
        // The speed is scaled only when a station sits at the current position. For example, a
        // base of 10 with a stat of 1.2 gives 12.
        var baseSpeed = base.Speed;
        var station = StationManager.At(Position);
        if (station != null)
          baseSpeed *= station.Stats[Attrib.STAT_FLEET_RAID_SPD];
        return baseSpeed;
      }
    }

    public static Raid Create(Formation formation, HexIndex destination)
    {
      var stats = new FormationStats(formation);
      // The raid context is set before UNIT_CARGO is read, so the capacity is evaluated for a raid
      // movement.
      stats.SetMovementContext(new MovementContext(MovementType.Raid));
      var cargo = new Cargo(stats.GetAttribute(Attrib.UNIT_CARGO, false));
      // The raid departs from the formation's current position.
      return new Raid(formation, formation.Position, destination, cargo);
    }

    public override void Start()
    {
      base.Start();
      FleetOperationManager<Raid>.Start(this);
    }
  }
}
