/*
 * Holds the client's persistent notifications in a static dictionary keyed by Id and raises events
 * when they change. Notify adds new ids and raises NotificationAdded for each one. MarkAsRead and
 * RemoveNotificationsOfType drop entries and also send a MarkRead operation to the server.
 * UpdateNotifications replaces the whole set, and RemoveNotifications drops ids locally only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper.ClientObjects.Notifications;
using Starborne.Commons.Networking;

namespace Prosper.ClientModel
{
    public static class NotificationRelay
    {
        public static event Action<PersistentNotification> NotificationAdded;
        public static event Action                         NotificationsUpdated;

        private static Dictionary<int, PersistentNotification> _notifications;

        private static Dictionary<int, PersistentNotification> Notifications
        {
            get
            {
                // Created on first access, so every member can use the property without an
                // initializer.
                if (_notifications == null) {_notifications = new Dictionary<int, PersistentNotification>();}
                return _notifications;
            }
        }

        public static IEnumerable<PersistentNotification> GetNotifications()
        {
            // Yields from the live dictionary, so changing notifications while a caller is still
            // enumerating throws InvalidOperationException.
            foreach (var n in Notifications.Values) {yield return n;}
        }

        public static void Notify(PersistentNotification[] notifications)
        {
            foreach (var n in notifications) {Notify(n);}
        }

        public static void Notify(PersistentNotification notification)
        {
            // A duplicate id is ignored: the held notification isn't replaced and no event fires.
            if (Notifications.ContainsKey(notification.Id)) {return;}

            Notifications.Add(notification.Id, notification);

            if (NotificationAdded != null) {NotificationAdded(notification);}
        }

        public static void MarkAsRead(PersistentNotification notification)
        {
            // An unknown notification returns here without sending anything or raising
            // NotificationsUpdated.
            if (!Notifications.ContainsKey(notification.Id)) {return;}

            Notifications.Remove(notification.Id);

            NetworkRelay.SendOperation(
                OperationCode.MarkRead,
                new ParameterPair(
                    ParameterCode.ReceivedNotificationId,
                    new[] {notification.Id}
                )
            );

            if (NotificationsUpdated != null) {NotificationsUpdated();}
        }

        public static void RemoveNotificationsOfType<T>() where T : PersistentNotification
        {
            // n as T is non-null only when n is a T; the ids are copied to an array first because
            // removing from the dictionary while enumerating its Values would throw.
            var idsToRemove = Notifications.Values
                                           .Where(n => n as T != null)
                                           .Select(n => n.Id)
                                           .ToArray();
            if (idsToRemove.Length <= 0) {return;}

            foreach (var id in idsToRemove) {Notifications.Remove(id);}
            
            NetworkRelay.SendOperation(
                OperationCode.MarkRead,
                new ParameterPair(
                    ParameterCode.ReceivedNotificationId,
                    idsToRemove
                )
            );

            if (NotificationsUpdated != null) {NotificationsUpdated();}
        }

        public static void UpdateNotifications(IEnumerable<PersistentNotification> notifications)
        {
            // Unlike Notify, a repeated Id in the input makes Add throw ArgumentException, and
            // this happens after the set has already been cleared.
            Notifications.Clear();
            foreach (var n in notifications) { Notifications.Add(n.Id, n);}

            if (NotificationsUpdated != null) {NotificationsUpdated();}
        }

        public static void RemoveNotifications(params int[] ids)
        {
            // Unknown ids are skipped, no message goes to the server, and NotificationsUpdated
            // fires even when nothing was removed.
            foreach (var id in ids) { if (Notifications.ContainsKey(id)) { Notifications.Remove(id); } }

            if (NotificationsUpdated != null) {NotificationsUpdated();}
        }
    }
}
