/*
 * Shows one persistent notification at a time: each push hides the current item, stacks it, and
 * makes a new item built by the given initializer the visible one.
 */
using Prosper.ClientObjects.Notifications;
using Prosper.Messages.UI;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class PersistentNotificationPanel : ANotificationPanel<APersistentNotificationItem<PersistentNotification>>
    {
        public void Push(APersistentNotificationItemInitializer initializer, PersistentNotification notification)
        {
            if (_currentItem != null)
            {
                _currentItem.gameObject.SetActive(false);

                _notificationStack.Push(_currentItem);

                _currentItem = null;
            }

            // The initializer builds the item; parenting with false keeps its local layout under
            // the display rect.
            var clone = initializer.InitializeItem(notification);
            clone.transform.SetParent(_displayRect, false);
            _currentItem = clone;
            UpdateCount();
        }
    }
}
