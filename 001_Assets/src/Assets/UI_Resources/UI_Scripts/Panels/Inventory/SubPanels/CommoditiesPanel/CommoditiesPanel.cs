/*
 * Adds no members to CardInventoryPanel and gives the same view behaviour under a separate type.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Filters;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CardsPanel;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CommoditiesPanel
{
	public class CommoditiesPanel : CardInventoryPanel
	{

	}
}
