/*
 * Shows one temporary notification at a time by cloning a prefab, initializing its
 * ANotificationItem with the notification, and stacking the previously shown item hidden.
 */
using Prosper.Messages;
using Prosper.Messages.UI;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class TemporaryNotificationPanel : ANotificationPanel<ANotificationItem>
    {
        public void Push(GameObject prefab, Notification notification)
        {
            if (_currentItem != null)
            {
                _currentItem.gameObject.SetActive(false);
                _notificationStack.Push(_currentItem);
            }
            var clone = Instantiate<GameObject>(prefab);
            // The prefab must carry an ANotificationItem component, since Initialize is called on
            // it directly.
            var notificationItem = clone.GetComponent<ANotificationItem>();
            notificationItem.Initialize(notification);
            clone.transform.SetParent(_displayRect, false);
            _currentItem = clone;
            UpdateCount();
        }

        /// <summary>
        /// Returns the clone that Push has just made current.
        /// </summary>
        public GameObject PushAndGet(GameObject prefab, Notification notification)
        {
            Push(prefab, notification);
            return _currentItem;
        }
    }
}
