/*
 * Base class for notification rows that forward Unity EventSystem pointer events. Initialize
 * stores the Notification and then calls DataUpdated, so a subclass can fill in its visuals from
 * it. Click, enter and exit events, and PlaySound, each go to their own abstract hook.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Code.Components.Interface;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Networking;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;

namespace Prosper.Messages.UI
{
	[RequireComponent(typeof(RectTransform))]
	// Displays a notification and has functionality for clicking.
	public abstract class ANotificationItem : ViewElement, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
	{
		#region Variables

		// Credentials for the notification.
		public Notification Notification { get; private set; }

		// This notification's position.
		private RectTransform rect;

		#endregion

		#region Public Methods

		/// <summary>
		/// DataUpdated runs after the property is set, so subclasses can read Notification there.
		/// Calling Initialize again redraws the row with the new data.
		/// </summary>
		public void Initialize(Notification notification)
		{
			Notification = notification;

			// Call any notification initialization.
			DataUpdated();
		}

		public void PlaySound()
		{
			OnPlaySound();
		}

		/// <summary>
		/// Unity's EventSystem calls this on a click over the row.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			PointerClicked(eventData);
		}


		public void OnPointerEnter(PointerEventData eventData)
		{
			PointerEnter(eventData);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			PointerExit(eventData);
		}

		#endregion

		#region Protected Methods
		/// <summary>
		/// Called through PlaySound. Subclasses can leave it empty.
		/// </summary>
		protected abstract void OnPlaySound();
		protected abstract void DataUpdated();
		/// <summary>
		/// GenericNotificationItem uses this to move the camera to the notification's first
		/// location.
		/// </summary>
		protected abstract void PointerClicked(PointerEventData eventData);
		protected abstract void PointerEnter(PointerEventData eventData);
		protected abstract void PointerExit(PointerEventData eventData);

		#endregion

	}
}
