/*
 * Binds the generic card slot logic of ACardContainer to one station. The slot layout comes from
 * the current station rules, and attached cards live in the station's own slot dictionary, so
 * adding or removing cards through this container changes the station directly.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes.Cards;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.Entities.Stations;
using Starborne.GameRules.Structures;
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Starborne.Commons.Attributes.Cards
{
    public class StationCardContainer : ACardContainer
    {
        /// <summary>
        ///   The Owner of this card application
        /// </summary>
        public readonly Station Station;

        public override IRestrictionSolver RestrictionSolver
        {
            // A new resolver is built on each read, so restriction checks see the station as it is
            // at that moment.
            get { return new StationRestrictionResolver(Station); }
        }

        public override Dictionary<CardSlotIndex, ICardSlot> SlotConfiguration
        {
            get { return StationRules.Current.CardSlotConfiguration; }
        }

        public IEnumerable<StationModuleSlot> StationModuleSlots
        {
            get
            {
                // Narrows the rules-wide slot layout to the station module slots.
                return SlotConfiguration.Values.OfType<StationModuleSlot>();
            }
        }

        public override Dictionary<CardSlotIndex, AttachedCard> AttachedCardsBySlot
        {
            get { return Station.AttachedCardsBySlot; }
        }

        /// <summary>
        ///   Create a new Station Card container for the given station.
        /// </summary>
        /// <param name="station"> The station to attach. </param>
        public StationCardContainer(Station station)
        {
            Station = station;
        }

        public override CardAttachmentGroup AttachmentGroup
        {
            get { return CardAttachmentGroup.Station; }
        }
    }
}
