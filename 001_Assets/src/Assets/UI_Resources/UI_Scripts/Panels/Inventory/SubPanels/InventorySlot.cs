using System.Collections.Generic;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Object_Pools;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels {
    /// <summary>
    /// Pooled slot of an inventory page. It holds one card or cache item, the card's quantity, a
    /// dimming overlay and a "new" badge; Dismiss hands the held item and the slot back to the pool.
    /// </summary>
    public class InventorySlot : ViewElement {
        public RectTransform ItemContainer;
        public TextMeshProUGUI QuantityLabel;
        public GameObject OverlayObject;
        public GameObject NewItemIndicator;

        private readonly List<GameObject> _items = new List<GameObject>();
        private bool _isCache;

        /// <summary>
        /// Clears what a pooled slot kept from its last use. Cache slots show no quantity.
        /// </summary>
        public void Setup(bool isCache) {
            _isCache = isCache;
            if (QuantityLabel != null) {
                QuantityLabel.text = string.Empty;
                QuantityLabel.gameObject.SetActive(!isCache);
            }
            Overlay(false);
            ToggleNewItemIndicator(false);
        }

        public void AddItem(GameObject item, int quantity) {
            item.transform.SetParent(ItemContainer != null ? ItemContainer : transform, false);
            _items.Add(item);
            if (QuantityLabel != null && !_isCache) {
                QuantityLabel.text = $"{quantity}";
            }
        }

        public void Overlay(bool show) {
            if (OverlayObject != null) {
                OverlayObject.SetActive(show);
            }
        }

        public void ToggleNewItemIndicator(bool show) {
            if (NewItemIndicator != null) {
                NewItemIndicator.SetActive(show);
            }
        }

        /// <summary>
        /// Returns the held items and then the slot itself to the shared pool.
        /// </summary>
        public void Dismiss() {
            var pool = SingletonMonoBehaviour<ViewElementPool>.Instance;
            foreach (var item in _items) {
                if (item != null) {
                    pool.Push(item.GetComponent<AViewElement>());
                }
            }
            _items.Clear();
            pool.Push(this);
        }
    }
}
