/*
 * Links CardCacheRecieved data to its item prefab through the generic base.
 */
using Prosper.ClientObjects.Notifications;

namespace Prosper.Messages.UI
{
	public class CardCacheRecievedItemInitializer : APersistentNotificationItemInitializer<CardCacheRecievedItem, CardCacheRecieved> { }
}
