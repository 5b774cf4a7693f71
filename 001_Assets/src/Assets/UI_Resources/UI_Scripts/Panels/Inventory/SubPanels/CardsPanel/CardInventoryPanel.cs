/*
 * View for the card sub-panel. Slots come from the shared ViewElementPool, are parented under
 * Slots and set up with false. Card items come unparented for the presenter to add into a slot.
 * Clear dismisses every InventorySlot under Slots.
 */
using Assets.Code.Components.Interface;
using Assets.Code.Components.Object_Pools;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CardsPanel {
    public class CardInventoryPanel : ViewElementFade {
        [Header("Body - Inventory")]
        public ViewElement CardSlotPrefab;
        public ViewElement CardItemPrefab;

        public RectTransform Slots;
        public int SlotsPerPage;

        public TextMeshProUGUI PrestigeLabel;

        public TextMeshProUGUI PageNumberLabel;

        public InventorySlot CreateSlot() {
            // The prefab field is typed ViewElement, so the pulled object is cast; the prefab must
            // carry an InventorySlot.
            var inventorySlot = (InventorySlot) SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(CardSlotPrefab);
            inventorySlot.transform.SetParent(Slots, false);
            inventorySlot.Setup(false);

            return inventorySlot;
        }

        public CardItem CreateCardItem() {
            var cardItem = (CardItem) SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(CardItemPrefab);
            return cardItem;
        }

        public void Clear() {
            var slots = Slots.GetComponentsInChildren<InventorySlot>();
            foreach (var slot in slots) {
                slot.Dismiss();
            }
        }
    }
}
