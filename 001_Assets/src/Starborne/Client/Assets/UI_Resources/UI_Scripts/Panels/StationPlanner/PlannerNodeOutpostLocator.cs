/*
 * Planner locator extended with an integer Number set in the editor.
 */
namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.StationPlanner
{
    public class PlannerNodeOutpostLocator : global::Assets.UI_Resources.UI_Scripts.Panels.PlannerNodeLocator
    {
        public int Number;
    }
}
