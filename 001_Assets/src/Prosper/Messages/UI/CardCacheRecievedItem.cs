/*
 * Shows a received card cache's title and message. A click opens the inventory panel on its
 * "caches" view.
 */
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.UI_Resources.UI_Scripts;
using DravaRix;
using TMPro;

namespace Prosper.Messages.UI
{
	public class CardCacheRecievedItem : APersistentNotificationItem<CardCacheRecieved>
	{
		public TextMeshProUGUI TitleLabel;
		public TextMeshProUGUI MessageLabel;

		protected override void DataUpdated()
		{
			TitleLabel.text = Notification.Title;
			MessageLabel.text = Notification.Message;
		}

		/// <summary>
		/// The base Click is replaced, so the notification is neither marked as read nor removed.
		/// </summary>
		protected override void Click(PointerEventData data) {
			SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleInventoryPanel("caches");
		}
	}

}
