/*
 * Links InvitationReceived data to its item prefab through the generic base.
 */
using Assets.Code.Components.UI.Notifications;
using Prosper.ClientObjects.Notifications;
using UnityEngine;

namespace Prosper.Messages.UI
{
	public class InvitationReceivedInitializer : APersistentNotificationItemInitializer<InvitationReceivedItem,InvitationReceived>
	{
	}

}
