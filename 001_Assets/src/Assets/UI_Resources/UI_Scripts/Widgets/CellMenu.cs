/*
 * Implements a context menu panel that owns a list of VerticalMenuElement rows and at most one
 * child submenu. The presenter fills rows through CreateMenuItem, and Show and Hide fade the panel
 * and stagger its rows. A row opens a nested menu by calling SetChildMenuPosition and then
 * CreateSubMenu, which places the new menu under SubMenuLocator. Init chooses the expansion side
 * from the menu's screen position, flipping when the preferred side lacks room.
 */
using Assets.Code.Components.Interface;
using Assets.Code.Components.Object_Pools;
using Assets.UI_Resources.UI_Scripts.Handlers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Widgets {
    //CellMenu is a menu that populates and persists on screen.
    public class CellMenu : ViewElement, IPointerExitHandler {
        private CellMenuPresenter _presenter;
        /// <summary>
        /// The presenter component is looked up on first access and cached.
        /// </summary>
        public CellMenuPresenter Presenter => _presenter ??= GetComponent<CellMenuPresenter>();

        [Header("Menu List Widget")]
        public ChildViewElement MenuItemSettings;
        public RectTransform SubMenuLocator;
        public ScrollRect ScrollingList;
        public bool BottomUp;
        public bool ToMaxHeight;
        public RectTransform Container;
        [HideInNormalInspector] public VerticalMenuElement CurrentSubMenuElement;
        public CellMenu ChildMenu;
        public bool ExpandToRight = true;
        /// <summary>
        /// SetToMaxHeight treats the menu as at least this tall.
        /// </summary>
        private float _minHeight = 200f;

        /// <summary>
        /// Hides the inherited OnPointerExit with an empty handler, so leaving the menu does
        /// nothing here.
        /// </summary>
        public new void OnPointerExit(PointerEventData eventData) {
        }

        public AViewElement CreateMenuItem() {
            var newViewElement = PopulateChildViewElement(MenuItemSettings, false);
            newViewElement.Parent = this;
            // The false argument keeps the row's local layout values under Container.
            newViewElement.transform.SetParent(Container.transform, false);

            return newViewElement;
        }

        public void CreateSubMenu() {
            // Any existing child menu is cleared before a new one is instantiated from
            // CellMenuHandler's prefab.
            ClearChildMenu();
            GameObject subMenu = Instantiate(SingletonMonoBehaviour<CellMenuHandler>.Instance.ContextMenuPrefab);
            ChildMenu = subMenu.GetComponent<CellMenu>();
            ChildMenu.Parent = this;
            ChildMenu.transform.SetParent(SubMenuLocator, false);
        }

        public void ClearChildMenu() {
            if (!ChildMenu) {
                return;
            }

            ChildMenu.Discard();
            Destroy(ChildMenu.gameObject);
        }

        public void ClearMenuItems() {
            foreach (AViewElement element in ChildViewElements) {
                element.Discard();
                // Each row is discarded and then destroyed, and the list is cleared afterward so
                // that a later fill starts empty.
                Destroy(element.gameObject);
            }
            ChildViewElements.Clear();
        }

        public override void Init(AViewElement parent = null) {
            base.Init(parent);
            // If the menu prefers the right side, it stays right only when there is room there. If
            // it prefers the left, it switches to the right only when the left lacks room.
            ExpandToRight = ExpandToRight ? CanExpand(true) : !CanExpand(false);
        }

        public override void Discard() {
            base.Discard();
            Destroy(gameObject);
        }

        public override void Show(int index = 0) {
            Color(this, false, 1);
            if (ToMaxHeight) {
                SetToMaxHeight();
            }
            Fade(false);
            for (int i = 0; i < ChildViewElements.Count; i++) {
                // With BottomUp set, the first row gets the largest delay, so the rows appear from
                // the bottom.
                int count = BottomUp ? ChildViewElements.Count - i : i;
                ChildViewElements[i].Show(count);
            }
        }

        public override void Hide(int count = 0, TweenCallback callBack = null) {
            Fade(true, callBack);
            for (int i = 0; i < ChildViewElements.Count; i++) {
                // Hide reverses Show's order. In a top-down menu, the first row gets the largest
                // delay, so the last row disappears first.
                int counter = BottomUp ? i : ChildViewElements.Count - i;
                ChildViewElements[i].Hide(counter);
            }
        }

        public void SetChildMenuPosition(RectTransform fromTransform) {
            // Zeroing the locator first makes InverseTransformPoint give an offset from the
            // locator's rest position, which is then used as its new localPosition.
            SubMenuLocator.localPosition = Vector3.zero;

            float extentsX = fromTransform.sizeDelta.x;
            float extentsY = fromTransform.sizeDelta.y;
            var childLocation = SubMenuLocator.InverseTransformPoint(fromTransform.position);
            // Moves the locator a full row width to the side and half a row height down. For a
            // 300x40 row, that is 300 sideways and 20 down.
            childLocation += (ExpandToRight ? Vector3.right : Vector3.left) * extentsX;
            childLocation += Vector3.down * extentsY * 0.5f;
            SubMenuLocator.localPosition = childLocation;
        }

        private void SetToMaxHeight() {
            float height = Mathf.Max(_minHeight, ScrollingList.content.sizeDelta.y);
            if (Mathf.Approximately(height, 0f)) {
                return;
            }
            Vector3 pos = UI_Camera.ToScreen(RectTransform.position);
            // Space left above the menu on screen. For example, a screen height of 1080, a menu at
            // y 700 and padding 20 give 360, so a 400-tall list is clamped to 360.
            float screenHeight = Screen.height - (pos.y + UI_Manager.Instance.ScreenBorderPadding);

            if (height > screenHeight) {
                RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, screenHeight);
            }
        }

        private bool CanExpand(bool right) {
            Vector3 pos = UI_Camera.ToScreen(RectTransform.position);
            // Requires one and a half menu widths plus padding. For example, width 200 and padding
            // 20 give 320, so at x 1700 on a 1920-wide screen the right side fails.
            float distance = (RectTransform.sizeDelta.x * 0.5f) + RectTransform.sizeDelta.x + UI_Manager.Instance.ScreenBorderPadding;
            return right ? pos.x + distance < Screen.width : pos.x - distance > 0;
        }

    }
}
