/*
 * Sends a formation to spy on a structure that belongs to another player. The constructor reads
 * the recon strength from the unit stats and stores it with the mover. IsValid needs a foreign
 * structure at the destination and a formation that has recon strength. Completion goes to
 * FleetOperationManager, and Return brings back any survivors.
 */
using System;
using System.Linq;
using Prosper;
using Prosper.Commons.Managers;
using Prosper.GamePieces.Structures;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Commons.Events.Movers
{
    public class Recon : AFormationMover
    {
        [Obsolete("Please use a proper constructor if at all possible")]
        public Recon() { }

        public Recon(Formation formation, HexIndex from, HexIndex to) : base(formation, from, to, -1)
        {
            // Recon strength is the highest UNIT_RECSTR value among the units plus the summed
            // increment, fixed when the mover is built and saved as "reconStr".
            ReconStrength = Stats.GetAttributeWithMaxValue(Prosper.Attrib.UNIT_RECSTR, false) + Stats.GetAttribute(Prosper.Attrib.UNIT_RECSTR_INCREMENT, false);
        }

        [BsonIgnore]
        public override MovementType Type
        {
            get
            {
                return MovementType.Recon;
            }
        }

        [BsonElement("pDur")]
        public long ProbeDurationTicks { get; set; }

        [BsonElement("reconStr")]
        public double ReconStrength { get; set; }

        public override void Complete()
        {
            FleetOperationManager<Recon>.Complete(this);
        }

        public override IMover Return()
        {
            // When every unit group has a count of zero, or there are none, nothing is sent back
            // and null is returned.
            if (Formation.All(f => f.Count <= 0))
                return null;
            return base.Cancel();
        }

        public override MovementValidity IsValid()
        {
            MovementValidity baseReqs = base.IsValid();
            if (baseReqs != MovementValidity.Valid)
                return baseReqs;

            IStructure structure = StructureManager.At(Destination);

            if (structure == null)
                return MovementValidity.DestinationHasNoStructure;

            if (structure.Owner == Formation.Owner)
                return MovementValidity.CannotSpyOnOwnStructure;

            // This reads the formation's own recon strength, not the ReconStrength stored on this
            // mover.
            if (Formation.ReconStrength == 0)
                return MovementValidity.OnlyReconFleetsCanPerformRecon;

            return MovementValidity.Valid;
        }

        public static Recon Create(Formation formation, HexIndex target)
        {
            return new Recon(formation, formation.Position, target);
        }
    }

}
