using Prosper;
using Prosper.Commons.Managers;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Commons.Events.Movers
{
    /// <summary>
    /// Brings a cargo-carrying formation home along the reversed route with the same cargo. The
    /// original movement type is saved in From and combined with the Return flag in Type. IsValid
    /// only checks that units remain, with no docking rules. Return and Cancel end the chain.
    /// </summary>
    public class ReturnWithCargo : ACargoMover, IReturnMover
    {
        [BsonElement]
        public MovementType From { get; private set; }
        /// <summary>
        /// The start is the original Destination and the end is the original Position; the cargo is
        /// passed on as it was.
        /// </summary>
        public ReturnWithCargo(ACargoMover originalMover) :
            base(originalMover.Formation, originalMover.Destination, originalMover.Position, originalMover.Cargo)
        {
            // From is saved with an explicit BsonElement even though its setter is private, so the
            // original type survives storage.
            From = originalMover.Type;
        }
        [BsonIgnore]
        public override double Speed
        {
            get
            {
                // As with ReturnMove, the slowest unit's speed times the formation's speed
                // modifier.
                return Stats.GetAttributeWithMinValue(Prosper.Attrib.UNIT_SPD, true) * Formation.SpeedModifier;
            }
        }
        [BsonIgnore]
        public override MovementType Type
        {
            get
            {
                return MovementType.Return | From;
            }
        }

        public override void Complete()
        {
            FleetOperationManager<ReturnWithCargo>.Complete(this);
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
            // A null formation or one with zero units is invalid.
            if (Formation == null)
            {
                return MovementValidity.NoUnits;
            }
            if (Formation.Count == 0)
            {
                return MovementValidity.NoUnits;
            }
            return MovementValidity.Valid;
        }
    }
}
