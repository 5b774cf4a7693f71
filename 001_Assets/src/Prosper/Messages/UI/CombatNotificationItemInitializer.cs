/*
 * Links CombatNotification data to its item prefab through the generic base.
 */
using Prosper.ClientObjects.Notifications;
using UnityEngine;

namespace Prosper.Messages.UI
{
	public class CombatNotificationItemInitializer : APersistentNotificationItemInitializer<CombatNotificationItem,CombatNotification> {}
}
