/*
 * Shows an unlocked achievement's title and message. A click opens the achievement panel at that
 * achievement.
 */
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using Assets.UI_Resources.UI_Scripts;
using DravaRix;
using TMPro;
using UnityEngine.EventSystems;

namespace Prosper.Messages.UI
{
	// Displays a notification and has functionality for clicking.
	public class AchievementUnlockedNotificationItem :APersistentNotificationItem<AchievementUnlocked>
	{
		public TextMeshProUGUI TitleField;
		public TextMeshProUGUI MessageField;
		protected override void DataUpdated()
		{
			TitleField.text = Notification.Title;
			MessageField.text = Notification.Message;
		}

        /// <summary>
        /// Because the base Click is not called, the notification is neither marked as read nor
        /// destroyed.
        /// </summary>
        protected override void Click(PointerEventData data) {
            SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleAchievementPanel(Notification.AchievementId);
        }
	}

}
