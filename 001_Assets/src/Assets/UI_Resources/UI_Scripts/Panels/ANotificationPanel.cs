/*
 * Shows one notification object at a time, holding the others on a stack, with a label giving the
 * total. Start clears leftover children before it creates the stack. Pop destroys the shown item
 * and then reveals the item pushed most recently. Clear destroys the shown item, every stacked
 * item and every child of the display rect.
 */
using Assets.Code.Components.Interface;
using DravaRix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public abstract class ANotificationPanel<T> : ViewElement where T : ViewElement
    {
        [Header("Control")]
        public Button DismissButton;
        public TextMeshProUGUI Count;

        [SerializeField]
        protected RectTransform _displayRect;

        protected GameObject _currentItem;
        protected Stack<GameObject> _notificationStack;

        public override void Start()
        {
            base.Start();

            // Clear runs here before the stack exists, which is why the loop in Clear checks the
            // stack for null.
            Clear();

            _notificationStack = new Stack<GameObject>();
            Count.text = "0";
        }

        public void Pop()
        {
            if (_currentItem != null)
            {
                // Destroy only takes effect at the end of the frame, so the item is deactivated
                // first to hide it at once.
                _currentItem.gameObject.SetActive(false);
                Destroy(_currentItem.gameObject);
                _currentItem = null;
            }

            // The stack is last-in first-out, so the newest waiting notification is shown next.
            if (_notificationStack.Count > 0)
            {
                _currentItem = _notificationStack.Pop();
                _currentItem.gameObject.SetActive(true);
            }

            UpdateCount();
        }

        public void UpdateCount()
        {
            var currentItemCount = _currentItem != null ? 1 : 0;
            var count = currentItemCount + _notificationStack.Count;
            // The total is the shown item plus the stacked ones; e.g. one shown and 120 stacked
            // gives 121, which displays as "99+".
            Count.text = count <= 99 ? count.ToString() : "99+";
        }

        public virtual void Clear()
        {
            if (_currentItem != null)
            {
                Destroy(_currentItem.gameObject);
                _currentItem = null;
            }

            while (_notificationStack != null && _notificationStack.IsNotEmpty())
            {
                var item = _notificationStack.Pop();
                Destroy(item.gameObject);
            }

            // This also removes children of the display rect that were never tracked as the
            // current item or in the stack.
            foreach (Transform child in _displayRect.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
