/*
 * One row of the server list. It shows text labels, tints an overlay image for hover and selection
 * with 0.2-second colour tweens, and shows a blocking image while the server is unavailable.
 * Left-button releases are sorted into single and double clicks by their time gap and passed to
 * the OnSingleClick and OnDoubleClick callbacks that the owner assigns. The row never changes
 * Selected itself; the owner sets it after handling a click.
 */
using System;
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels {
    public class ServerListItem : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {
        [Header("Server List Item")]
        public TextMeshProUGUI CountLabel;
        public TextMeshProUGUI NameLabel;
        public TextMeshProUGUI VersionLabel;
        public TextMeshProUGUI StatusLabel;
        public Color NormalColor;
        public Color HighlightColor;
        public Color SelectedColor;
        public UnityEngine.UI.Image OverlayImage;
        public UnityEngine.UI.Image UnselectableImage;
        public Action OnSingleClick;
        public Action OnDoubleClick;

        bool _selected;
        public bool Selected {
            get {
                return _selected;
            }
            set {
                _selected = value;
                // The setter starts the tween at once, even if the value did not change.
                OverlayImage.DOColor(_selected ? SelectedColor : NormalColor, 0.2f);
            }
        }

        bool _available;
        public bool Available {
            get {
                return _available;
            }
            set {
                _available = value;
                // The blocking image is shown exactly when the row is not available.
                UnselectableImage.gameObject.SetActive(!_available);
            }
        }

        const float _doubleClickTimeThreshold = 0.3f;
        /// <summary>
        /// The timestamp is static, so it is shared by every row; the enter and exit handlers reset
        /// it so that clicks on two different rows are not joined into a double click.
        /// </summary>
        static float _previousClickTime;

        public void OnPointerUp(PointerEventData eventData) {
            if (eventData.button == PointerEventData.InputButton.Left) {
                // With clicks at 5.00 and 5.25 seconds, the 0.25 gap is below 0.3, so the second
                // one is a double click. The first click in any pair still fires a single click
                // first.
                if (eventData.clickTime - _previousClickTime < _doubleClickTimeThreshold) {
                    DoubleClick();
                } else {
                    SingleClick();
                }
                _previousClickTime = eventData.clickTime;
            }
        }

        /// <summary>
        /// Unity only delivers OnPointerUp to objects that also handle pointer down, so this empty
        /// handler is required.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) {
        }

        public void OnPointerEnter(PointerEventData eventData) {
            // Unavailable or selected rows keep their colour on hover.
            if (Available && !Selected) {
                OverlayImage.DOColor(HighlightColor, 0.2f);
            }
            _previousClickTime = 0f;
        }

        public void OnPointerExit(PointerEventData eventData) {
            // A selected row keeps its selected colour when the pointer leaves.
            if (!Selected) {
                OverlayImage.DOColor(NormalColor, 0.2f);
            }
            _previousClickTime = 0f;
        }

        void DoubleClick() {
            if (OnDoubleClick != null) {
                OnDoubleClick();
            }
        }

        void SingleClick() {
            if (OnSingleClick != null) {
                OnSingleClick();
            }
        }
    }
}
