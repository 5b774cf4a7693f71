using Assets.UI_Resources.UI_Scripts.Filters;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels {
    /// <summary>
    /// One tab of the inventory panel (cards, commodities, caches, global items, store): the
    /// inventory panel shows its game object, sets it up with the shared filters and tells it when
    /// they change.
    /// </summary>
    public interface IInventorySubPanelPresenter {
        GameObject GetGameObject();

        void Setup(FilterControl filterControl);

        void OnFilterChanged();
    }
}
