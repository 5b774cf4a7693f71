/*
 * Planner locator that also records a station card slot index.
 */
using Starborne.Shared.Commons.Attributes.Cards.Slots;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.StationPlanner
{
    public class PlannerNodeModuleLocator : global::Assets.UI_Resources.UI_Scripts.Panels.PlannerNodeLocator
    {
        public CardSlotIndex SlotIndex;
    }
}
