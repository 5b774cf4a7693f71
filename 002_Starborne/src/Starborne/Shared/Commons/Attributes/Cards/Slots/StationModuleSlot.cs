/*
 * Slot for station modules. Allows admits only a Module card whose ID equals RequiredCardId, so
 * each slot takes exactly one specific module. The slot also lists the buildings and outpost
 * entries that depend on it, and OutpostIndexHandler reads the outpost entries of filled slots to
 * unlock sub-indexes.
 */
using Prosper.Attributes.Cards;

namespace Starborne.Shared.Commons.Attributes.Cards.Slots
{
    public class StationModuleSlot : ICardSlot
    {
        public int RequiredCardId { get; set; }
        public int[] DependentBuildingIds { get; set; }
        /// <summary>
        /// Each entry names an outpost type and a sub-index that become usable once this slot holds
        /// a card. A null or empty array unlocks nothing.
        /// </summary>
        public DependentOutpostEntry[] DependentOutpostEntries { get; set; }
        public bool CanNotRemove { get; set; }
        public bool HideDependencies { get; set; }
        public bool IsPrefilled { get; set; }
        public CardSlotIndex Index { get; set; }

        public bool Allows ( Card card )
        {
            if ( card.Type != CardType.Module )
            {
                return false;
            }

            if ( RequiredCardId != card.ID )
            {
                return false;
            }

            return true;
        }
    }

    public class DependentOutpostEntry
    {
        public Prosper.Entities.Outposts.OutpostType OutpostType { get; set; }
        public int SubIndex { get; set; }
    }

    public class DependentOutpostTarget
    {
        public int OutpostNumber { get; set; }
        public int FromBuildingLevel { get; set; }
        public int ToBuildingLevel { get; set; }
    }
}
