using System.Collections.Generic;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Attributes.RestrictionsConditions;
using Starborne.GameRules.Units;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Starborne.Commons.Attributes.Cards
{
    /// <summary>
    /// Slots come from the shared unit rules, while attached cards live on the Fleet, so this
    /// container holds no card state of its own.
    /// </summary>
    public class FleetCardContainer : ACardContainer
    {
        /// <summary>
        ///   The Owner of this card application
        /// </summary>
        public readonly Fleet Fleet;

        public override IRestrictionSolver RestrictionSolver
        {
            // A new resolver is created on every read, so it always reflects the fleet's current
            // state.
            get { return new FleetRestrictionResolver(Fleet); }
        }

        public override Dictionary<CardSlotIndex, ICardSlot> SlotConfiguration
        {
            get { return UnitRules.Current.CardSlotConfiguration; }
        }

        public override Dictionary<CardSlotIndex, AttachedCard> AttachedCardsBySlot
        {
            get { return Fleet.AttachedCardsBySlot; }
        }

        /// <summary>
        /// Leaves Fleet null; any member that goes through Fleet will throw until an instance built
        /// with the other constructor is used.
        /// </summary>
        public FleetCardContainer()
        {
        }

        /// <summary>
        ///   Create a new Fleet Card container for the given fleet.
        /// </summary>
        /// <param name="fleet"> The fleet to attach. </param>
        public FleetCardContainer(Fleet fleet)
        {
            Fleet = fleet;
        }

        public override CardAttachmentGroup AttachmentGroup
        {
            get { return CardAttachmentGroup.Fleet; }
        }
    }
}
