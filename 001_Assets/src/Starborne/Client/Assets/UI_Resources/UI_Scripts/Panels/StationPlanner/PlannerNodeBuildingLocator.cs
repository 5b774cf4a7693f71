/*
 * Planner locator that also carries the numeric id of a building.
 */
namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.StationPlanner
{
    public class PlannerNodeBuildingLocator : global::Assets.UI_Resources.UI_Scripts.Panels.PlannerNodeLocator
    {
        public int BuildingId;
    }
}
