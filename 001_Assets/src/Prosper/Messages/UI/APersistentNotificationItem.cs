using Assets.Code.Components.Interface;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Prosper.Messages.UI
{
	// Displays a notification and has functionality for clicking.
	public abstract class APersistentNotificationItem<T> : ViewElement, IPointerClickHandler where T : PersistentNotification
	{
		#region Variables

		// Credentials for the notification.
		public T Notification {get; private set;}
		#endregion

		#region Public Methods

		public void Initialize(T notification)
		{
			Notification = notification;

			// Call any notification initialization.
			DataUpdated();
		}
		#endregion

		#region Protected Methods
		protected abstract void DataUpdated();

		/// <summary>
		/// By default a click marks the notification as read and destroys the item; overrides that
		/// do not call the base keep the item alive.
		/// </summary>
		protected virtual void Click(PointerEventData data) {
			// Mark as Read
			// Delete
			NotificationRelay.MarkAsRead(Notification);
			GameObject.Destroy(this.gameObject);
		}

		/* EventSystem/Callbacks */
		public void OnPointerClick(PointerEventData eventData)
		{
			Click(eventData);
		}
		#endregion
	}
}
