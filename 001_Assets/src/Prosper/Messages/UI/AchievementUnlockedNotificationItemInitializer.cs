/*
 * Links AchievementUnlocked data to its item prefab. All the behaviour comes from the generic
 * base.
 */
using Prosper.ClientObjects.Notifications;
using UnityEngine;

namespace Prosper.Messages.UI
{
	public class AchievementUnlockedNotificationItemInitializer : APersistentNotificationItemInitializer<AchievementUnlockedNotificationItem,AchievementUnlocked>
	{
	}
}
