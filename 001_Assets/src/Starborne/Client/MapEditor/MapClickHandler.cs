/*
 * Turns raw input callbacks into static hex events for the map editor. A left click selects the
 * hex under the pointer, and a second click on the selected hex within DoubleClickThreshold
 * seconds raises a double click. A press held longer than DragTimeThreshold counts as a drag and
 * raises nothing, and pointer actions over UI are ignored. The component holds its input context
 * and hover subscription only while enabled.
 */
using System;
using Assets.Code.Components.Interface.InputControl;
using JetBrains.Annotations;
using Prosper;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Starborne.Client.MapEditor
{
    public class MapClickHandler : MonoBehaviour
    {
        /// <summary>
        /// Static so other code can read the current selection; Start sets it to Unknown.
        /// </summary>
        public static HexIndex SelectedHex;

        public float DoubleClickThreshold = 0.3f;
        public float DragTimeThreshold = 1f;

        /// <summary>
        /// These events are static, so handlers stay attached after this component is destroyed
        /// unless they are removed.
        /// </summary>
        public static event Action<HexIndex> OnMapClick;
        public static event Action<HexIndex> OnMapDoubleClick;
        public static event Action<HexIndex> OnMapRightClick;
        public static event Action<HexIndex> OnMapHover;
        public static event Action OnDeletePressed;
        public static event Action OnEscapePressed;

        private float _previousClickTime;
        private float _leftClickStartTime;
        private float _rightClickStartTime;
        private bool _started;

        [UsedImplicitly]
        private void Start()
        {
            SelectedHex = HexIndex.Unknown;
            GetComponent<InputContext>().TriggerAssignContext();
            _started = true;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // OnEnable runs before Start on first activation, so this flag leaves that first
            // context assignment to Start and avoids doing it twice.
            if (_started)
            {
                GetComponent<InputContext>().TriggerAssignContext();
            }

            MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent += Map_SnapToHex;
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            GetComponent<InputContext>().TriggerDismissContext();
            MoveOnBoardPointer.Instance.OnChangeSnappedHexEvent -= Map_SnapToHex;
        }

        public void Key_EscapePressed()
        {
            OnEscapePressed?.Invoke();
        }

        public void Key_DeletePressed()
        {
            OnDeletePressed?.Invoke();
        }

        public void Map_LeftClickDown()
        {
            if (BoardRaycaster.IsOverUI) return;
            _leftClickStartTime = Time.time;
        }

        public void Map_LeftClick()
        {
            if (BoardRaycaster.IsOverUI) return;
            // Compares against the press time stored by Map_LeftClickDown; a longer hold is
            // treated as a drag.
            if (Time.time - _leftClickStartTime > DragTimeThreshold) return;

            var hex = BoardRaycaster.PointerHexIndex;

            // Example with threshold 0.3: clicking a new hex at 1.0 raises OnMapClick. Clicking it
            // again at 1.2 raises OnMapDoubleClick and resets the time to 0, so a third click at
            // 1.4 only restarts the timer. A repeat click on the selected hex never raises
            // OnMapClick again.
            if (hex != SelectedHex)
            {
                SelectedHex = hex;
                _previousClickTime = Time.time;
                OnMapClick?.Invoke(SelectedHex);
            }
            else
            {
                if (Time.time - _previousClickTime < DoubleClickThreshold)
                {
                    _previousClickTime = 0;

                    OnMapDoubleClick?.Invoke(SelectedHex);
                }
                else
                {
                    _previousClickTime = Time.time;
                }
            }
        }


        public void Map_RightClickDown()
        {
            if (BoardRaycaster.IsOverUI) return;
            _rightClickStartTime = Time.time;
        }

        public void Map_RightClick()
        {
            // Right clicks change no selection and pass the hex under the pointer straight on.
            if (Time.time - _rightClickStartTime > DragTimeThreshold) return;
            if (BoardRaycaster.IsOverUI) return;

            var hex = BoardRaycaster.PointerHexIndex;

            OnMapRightClick?.Invoke(hex);
        }

        public void Map_SnapToHex(HexIndex index)
        {
            if (BoardRaycaster.IsOverUI) return;
            OnMapHover?.Invoke(index);
        }
    }
}
