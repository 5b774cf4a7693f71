/*
 * Connects server notification and update traffic to the client model. Initialize registers eight
 * handlers with NetworkRelay, and Shutdown unregisters the same pairs. Each handler takes its
 * payload from an event or operation response, at parameter key 0 or under a named ParameterCode.
 * It then either applies update bundles directly or passes notifications to NotificationRelay as
 * updates, removals or new notifications. A single flag keeps repeated Initialize calls from
 * registering the handlers twice.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using Prosper.ClientObjects.UpdateBundles;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Managers.Handlers;
using Starborne.Commons.Networking;

namespace Prosper.ClientModel
{
    public class GameStateHandler : IService
    {
        /// <summary>
        /// Key 0 in the Photon parameter table, where most handlers here expect their single
        /// payload object.
        /// </summary>
        private const byte PayloadParameter = 0;

        private bool _hasInitialized;

        #region Logging 
        /// <summary>
        /// Writes each message as a separate DebugLogger entry, in the order given.
        /// </summary>
        public void Log(params string[] messages)
        {
            foreach(var message in messages)
                DebugLogger.Log(message);
        }
        #endregion

        #region Accessors

        public static GameStateHandler Instance
        {
            get { return ClientServices.Get<GameStateHandler>(); }
        }

        #endregion

        #region Operations

        public void Clear()
        {
        }

        #endregion

        #region Lifecycle

        public void Initialize()
        {
            // Returns early while the listeners are already registered, so they are not added a
            // second time.
            if (_hasInitialized)
                return;

            AppendListeners();
            _hasInitialized = true;
        }

        public void Shutdown()
        {
            // Unregisters unconditionally and clears the flag, so a later Initialize registers the
            // handlers again.
            RemoveListeners();
            _hasInitialized = false;
        } 
        #endregion

        #region Listeners

        #region Add Listeners

        /// <summary>
        /// This method can be overridden, but RemoveListeners is private and unregisters exactly
        /// these eight code-handler pairs. Any pair added or changed here has to match there for
        /// Shutdown to detach it.
        /// </summary>
        protected virtual void AppendListeners()
        {
            NetworkRelay.AddListener(OperationCode.GetNotifications, OnAllNotificationsReceived);
            NetworkRelay.AddListener(EventCode.ClientNotification, OnNotificationRecieved);
            NetworkRelay.AddListener(EventCode.UpdateClientNotifications, OnNotificationsUpdated);
            // The dismiss operation's response is handled like an update: its key-0 sequence goes
            // to UpdateNotifications.
            NetworkRelay.AddListener(OperationCode.DismissClientNotification, OnNotificationsRecieved);
            NetworkRelay.AddListener(EventCode.MissionEscalated, OnMissionEscalated);
            NetworkRelay.AddListener(EventCode.UpdateBundleReceived, OnUpdateBundleRecieved);
            NetworkRelay.AddListener(EventCode.UpdatesReceived, OnUpdateBundlesRecieved);
            NetworkRelay.AddListener(EventCode.NotificationRemoved, OnNotificationsRemoved);
        }

        #endregion

        #region Remove Listeners

        private void RemoveListeners()
        {
            NetworkRelay.RemoveListener(OperationCode.GetNotifications, OnAllNotificationsReceived);
            NetworkRelay.RemoveListener(EventCode.ClientNotification, OnNotificationRecieved);
            NetworkRelay.RemoveListener(EventCode.UpdateClientNotifications, OnNotificationsUpdated);
            NetworkRelay.RemoveListener(OperationCode.DismissClientNotification, OnNotificationsRecieved);
            NetworkRelay.RemoveListener(EventCode.MissionEscalated, OnMissionEscalated);
            NetworkRelay.RemoveListener(EventCode.UpdateBundleReceived, OnUpdateBundleRecieved);
            NetworkRelay.RemoveListener(EventCode.UpdatesReceived, OnUpdateBundlesRecieved);
            NetworkRelay.RemoveListener(EventCode.NotificationRemoved, OnNotificationsRemoved);
        }

        #endregion
       #region Listen Events

        private void OnUpdateBundleRecieved(EventData data)
        {
            // A direct cast, so a payload that is not a bundle throws InvalidCastException; a null
            // payload is skipped.
            IUpdateBundle updates = (IUpdateBundle) data.Parameters[PayloadParameter];
            if(updates != null) updates.Apply();
        }

        private void OnUpdateBundlesRecieved(EventData data)
        {
            // Scans every parameter value regardless of key and applies each IUpdateBundle in the
            // dictionary's enumeration order; other values are ignored.
            foreach(var value in data.Parameters.Values)
            {
                var updates = value as IUpdateBundle;
                if(updates != null) updates.Apply();
            }
        }

        private void OnNotificationsUpdated(EventData data)
        {
            // Unpacks the key-0 ObjectSequence and casts each element to PersistentNotification.
            // The LINQ cast is deferred, so an element of another type fails only when
            // UpdateNotifications enumerates it.
            IEnumerable<PersistentNotification> notifications = (data[PayloadParameter] as ObjectSequence).Unpack().Cast<PersistentNotification>();
            NotificationRelay.UpdateNotifications(notifications);
        }

        private void OnNotificationsRemoved(EventData data)
        {
            // The removed ids arrive as one int array under RemovedNotification and are handed
            // over whole.
            var notificationIds = data.Parameters.Get<int[]>(ParameterCode.RemovedNotification);
            NotificationRelay.RemoveNotifications(notificationIds);
        }

        private void OnNotificationsRecieved(OperationResponse response)
        {
            IEnumerable<PersistentNotification> notifications = (response[PayloadParameter] as ObjectSequence).Unpack().Cast<PersistentNotification>();
            NotificationRelay.UpdateNotifications(notifications);
        }

        private void OnAllNotificationsReceived(OperationResponse response)
        {
            // Unlike the event handlers, this reads the full list as an array under
            // ParameterCode.Notification and notifies each entry in array order.
            var notifications = (PersistentNotification[]) response.Parameters.Get(ParameterCode.Notification);
            foreach(var notification in notifications)
                NotificationRelay.Notify(notification);
        }

        private void OnNotificationRecieved(EventData data)
        {
            PersistentNotification notification = (PersistentNotification) data[PayloadParameter];
            NotificationRelay.Notify(notification);
        }
        private void OnMissionEscalated(EventData data)
        {
            // Cast to PositionBoundNotification and passed to the same Notify call used for single
            // notifications.
            PositionBoundNotification notification = (PositionBoundNotification) data[PayloadParameter];
            NotificationRelay.Notify(notification);
        }
        #endregion
        #endregion
    }
}
