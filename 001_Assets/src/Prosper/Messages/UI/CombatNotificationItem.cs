/*
 * Shows a combat notification's title with a fixed prompt. A click toggles the message panel.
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
	// Displays a notification and has functionality for clicking.
	public class CombatNotificationItem : APersistentNotificationItem<CombatNotification>
	{ 
		public TextMeshProUGUI TitleField;
		public TextMeshProUGUI MessageField;
		public CombatNotificationItem() {}

		protected override void DataUpdated()
		{
			TitleField.text = Notification.Title;
			// The prompt is fixed whatever the notification says.
			MessageField.text = "Click for details";
		}

		/// <summary>
		/// Without the base Click, the item stays unread and is not destroyed.
		/// </summary>
		protected override void Click(PointerEventData data) {
			SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleMessagePanel();
		}
	}

}
