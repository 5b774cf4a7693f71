/*
 * Sends an exploration formation to put a probe at a hex. Create works out how long the probe
 * lasts, and the constructor stores it as ticks, saved as "pDur". Start runs the base start and
 * then the manager, Complete goes to the manager, and Return uses the base cancel path.
 */
using System;
using Prosper;
using Prosper.Commons.Managers;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.GameRules.Structures;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;

namespace Starborne.Commons.Events.Movers
{
    public class Scan : AFormationMover
    {
        [BsonElement("pDur")]
        public long ProbeDurationTicks { get; private set; }
        [BsonIgnore]
        public override MovementType Type { get { return MovementType.Scan; } }

        /// <summary>
        /// Only the tick count of the duration is stored.
        /// </summary>
        public Scan(Formation formation, HexIndex from, HexIndex to, TimeSpan duration) : base(formation, from, to, -1)
        {
            ProbeDurationTicks = duration.Ticks;
        }
        public override void Complete()
        {
            FleetOperationManager<Scan>.Complete(this);
        }

        public override void Start()
        {
            base.Start();
            FleetOperationManager<Scan>.Start(this);
        }

        public override IMover Return()
        {
            return base.Cancel();
        }

        public override MovementValidity IsValid()
        {
            MovementValidity baseReqs = base.IsValid();
            if (baseReqs != MovementValidity.Valid)
                return baseReqs;

            // Formations with no scan strength (zero or below) can't scan.
            if (Formation.ScanStrength <= 0)
                return MovementValidity.OnlyExplorationFleetsCanPerformScans;

            return MovementValidity.Valid;
        }

        public static Scan Create(Formation formation, HexIndex destination)
        {
            double lifetime;
            var owner = formation.Owner;
            var station = StationManager.At(formation.Position);
            // The stat of the station at the departure hex is used only when the formation's owner
            // owns that station; otherwise the StationRules value is used.
            if(station != null && station.Owner.Id == owner.Id)
            {
                lifetime = station.Stats[Attrib.UNIT_PROBE_LIFETIME];
            }
            else
            {
                lifetime = StationRules.GetAttribute(Attrib.UNIT_PROBE_LIFETIME, 1);
            }
            // The formation's modifier is added in minutes. For example, 30 + 10 gives 40 minutes,
            // stored as 24,000,000,000 ticks (100 ns each).
            double modifier = formation.GetModifier(Attrib.UNIT_PROBE_LIFETIME);
            var duration = TimeSpan.FromMinutes(lifetime + modifier);
            return new Scan(formation, formation.Position, destination, duration);
        }
    }
}
