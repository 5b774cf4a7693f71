/*
 * Shows an alliance invitation's title and message. A click toggles the alliance panel and marks
 * the notification as read. It does not destroy the row the way the base Click does.
 */
using Assets.UI_Resources.UI_Scripts;
using Prosper;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using Prosper.Messages.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Components.UI.Notifications
{
	public class InvitationReceivedItem : APersistentNotificationItem<InvitationReceived>
	{
		public TextMeshProUGUI TitleLabel;
		public TextMeshProUGUI MessageLabel;

		protected override void DataUpdated()
		{
			TitleLabel.text = Notification.Title;
			MessageLabel.text = Notification.Message;
		}

		/// <summary>
		/// This replaces the base Click without calling it, so the item stays on screen after being
		/// read.
		/// </summary>
		protected override void Click(PointerEventData data) {
			SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleAlliancePanel();
			NotificationRelay.MarkAsRead(Notification);
		}
	}
}
