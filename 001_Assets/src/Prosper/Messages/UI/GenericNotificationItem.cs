/*
 * Shows a transient notification with an icon for its type and its message. Clicking moves the
 * camera to the first affected hex, if there is one. Sound, hover and exit hooks do nothing.
 */
using System.Linq;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using UnityEngine;
using UnityEngine.EventSystems;
using Starborne.Commons.Networking;
using UnityEngine.UI;
using TMPro;
using Assets.UI_Resources.UI_Scripts;
using DravaRix;

namespace Prosper.Messages.UI
{
	[RequireComponent(typeof(RectTransform))]
	// Displays a notification and has functionality for clicking.
	public class GenericNotificationItem : ANotificationItem
	{ 
		[Header("Notification")]
		public Image Icon;

		public TextMeshProUGUI Label;

		protected override void DataUpdated()
		{
			// The notification type, cast to int, indexes the icon array directly, so the array
			// has to follow the enum's order.
			Icon.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.NotificationTypeIcons[(int)Notification.Type];
			Label.text = Notification.Message;
		}

		#region Protected Methods

		protected override void OnPlaySound() {}

		/// <summary>
		/// Only the first affected location is used. A notification with no locations ignores the
		/// click.
		/// </summary>
		protected override void PointerClicked(PointerEventData eventData)
		{
			// Move the camera to the hex, if the notification has one.
			if (!Notification.AffectedLocations.Any())
				return;
			var hex = Notification.AffectedLocations.First();
			SingletonMonoBehaviour<RtsCameraControl>.Instance.GoToHex(hex);
		}

		protected override void PointerEnter(PointerEventData eventData) {}

		protected override void PointerExit(PointerEventData eventData) {}
		#endregion
	}

}
