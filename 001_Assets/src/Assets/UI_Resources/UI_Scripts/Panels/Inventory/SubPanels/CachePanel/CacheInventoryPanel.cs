/*
 * View for the cache sub-panel. It pulls inventory slots and cache items from the shared
 * ViewElementPool and parents slots under SlotContainer. Clear returns every child slot through
 * Dismiss. Cache items are left unparented for the caller to place into a slot.
 */
using Assets.Code.Components.Interface;
using Assets.Code.Components.Object_Pools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CachePanel {
    public class CacheInventoryPanel : ViewElementFade {
        public InventorySlot SlotPrefab;
        public CacheItem CachePrefab;
        public RectTransform SlotContainer;

        public int SlotsPerPage;

        public TextMeshProUGUI PageNumberLabel;

        public InventorySlot CreateSlot() {
            var inventorySlot = (InventorySlot) SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(SlotPrefab);
            // Passing false keeps the pooled slot's local layout instead of preserving its world
            // position.
            inventorySlot.transform.SetParent(SlotContainer, false);

            return inventorySlot;
        }

        public CacheItem CreateCacheItem() {
            var cacheItem = (CacheItem) SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(CachePrefab);
            return cacheItem;
        }

        public void Clear() {
            var slots = SlotContainer.GetComponentsInChildren<InventorySlot>();
            foreach (var slot in slots) {
                slot.Dismiss();
            }
        }
    }
}
