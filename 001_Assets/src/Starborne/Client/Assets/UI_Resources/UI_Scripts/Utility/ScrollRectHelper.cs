/*
 * Applies the input controller's scroll sensitivity when the object wakes. Each time the object is
 * enabled, it also resets the ScrollRect's scrollbars to their starting ends.
 */
using Assets.Code.Components.Interface.InputControl;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility {
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectHelper : MonoBehaviour {
        private ScrollRect _scrollRect;

        protected void Awake() {
            _scrollRect = GetComponent<ScrollRect>();
            _scrollRect.scrollSensitivity = InputController.Instance.ScrollSensitivity;
        }

        protected void OnEnable() {
            ResetScrollbarValues();
        }

        public void ResetScrollbarValues() {
            // This guard returns early if the ScrollRect has not been cached yet.
            if (!_scrollRect) {
                return;
            }
            if (_scrollRect.vertical) {
                // For BottomToTop, a value of 1 puts the handle at the top, so the list opens at
                // its top. A RightToLeft horizontal bar likewise opens at its left edge.
                _scrollRect.verticalScrollbar.value = _scrollRect.verticalScrollbar.direction == Scrollbar.Direction.BottomToTop ? 1 : 0;
            }
            if (_scrollRect.horizontal) {
                _scrollRect.horizontalScrollbar.value = _scrollRect.horizontalScrollbar.direction == Scrollbar.Direction.RightToLeft ? 1 : 0;
            }
        }
    }
}
