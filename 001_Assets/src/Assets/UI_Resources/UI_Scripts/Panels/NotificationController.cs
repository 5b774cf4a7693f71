/*
 * Turns game-state events into chat log lines and keeps a panel of persistent notifications in
 * step with a relay. Start fills a type-to-initializer table from components on the same
 * GameObject, empties the persistent panel and only then subscribes to movement, station, game
 * event, mission hint, fleet and relay events; OnDestroy removes the same subscriptions. Most
 * handlers build a localized message with the affected hex positions, wrap it with
 * Notification.Notify and hand it to AddTemporaryNotificationToChat. Persistent notifications
 * reach the panel through the initializer registered for their runtime type, except star mission
 * rewards, which open a panel of their own.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Code.Components.Interface;
using Assets.Code.Components.UI.Notifications;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Prosper;
using Prosper.Board;
using Prosper.Client.Localization;
using Prosper.ClientModel;
using Prosper.ClientObjects.Notifications;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.Handlers;
using Prosper.Localization;
using Prosper.Messages;
using Prosper.Messages.UI;
using DravaRix;
using DravaRix.UnityExtensions;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.ClientObjects.Requests;
using Starborne.Commons.Events;
using UnityEngine;

#endregion

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class NotificationController : ViewElementFade
    {
        /// <summary>
        /// Start reaches this panel through ClearPersistent, and the persistent handlers push into
        /// it, so it must be assigned before the component starts.
        /// </summary>
        [Header("Panels")]
        public PersistentNotificationPanel PersistentNotificationPanel;

        /// <summary>
        /// Maps a concrete PersistentNotification type, as reported by an initializer's Handles, to
        /// the initializer that builds its panel item.
        /// </summary>
        Dictionary<Type, APersistentNotificationItemInitializer> _persistentModuleInitializers;

        #region Unity Events

        /// <summary>
        /// The order matters: the table must be filled before any relay event can arrive, because
        /// both persistent handlers index into it, and the panel is emptied before subscribing so
        /// that no stale items sit under new ones.
        /// </summary>
        public override void Start()
        {
            base.Start();
            LoadInitializers();

            ClearPersistent();

            AttachListeners();
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        /// <summary>
        /// Removing the subscriptions here stops the event sources from calling handlers on a
        /// destroyed component.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            DetachListeners();
        }

        #endregion


        #region Events Handling

        /// <summary>
        /// Each subscription here has a matching removal in DetachListeners; a handler added to one
        /// list and not the other keeps receiving events after destruction or is never called.
        /// </summary>
        void AttachListeners()
        {
            MovementEventHandler.MovementsAdded += OnMovementStarted;
            MovementEventHandler.MovementsRemoved += OnMovementsEnded;

            StationHandler.UnitProductionStarted += OnUnitProductionStarted;
            StationHandler.UnitProductionComplete += OnUnitProductionEnded;
            StationHandler.UnitProductionDelivered += OnUnitsDelivered;

            StationHandler.StationBuildingQueueItemStarted += OnConstructionStarted;
            StationHandler.StationBuildingQueueItemCancelled += OnConstructionCanceled;
            StationHandler.StationBuildingQueueItemCompleted += OnConstructionCompleted;
            StationHandler.StationBuildingQueueItemRushed += OnConstructionRushed;
            StationHandler.StationLevelUpdated += OnStationLevelUpdated;

            GameEventHandler.GameEventCompleted += OnGameEventCompleted;
            MissionDetectionHandler.HintsReceived += OnMissionHintsRecieved;
            GameEventHandler.GameEventAdded += OnGameEventAdded;

            FleetHandler.FleetsAdded += OnFleetsAdded;

            NotificationRelay.NotificationAdded += OnPersistentNotificationAdded;
            NotificationRelay.NotificationsUpdated += UpdatePersistentNotifications;
        }

        void DetachListeners()
        {
            MovementEventHandler.MovementsAdded -= OnMovementStarted;
            MovementEventHandler.MovementsRemoved -= OnMovementsEnded;

            StationHandler.UnitProductionStarted -= OnUnitProductionStarted;
            StationHandler.UnitProductionComplete -= OnUnitProductionEnded;
            StationHandler.UnitProductionDelivered -= OnUnitsDelivered;

            StationHandler.StationBuildingQueueItemStarted -= OnConstructionStarted;
            StationHandler.StationBuildingQueueItemCancelled -= OnConstructionCanceled;
            StationHandler.StationBuildingQueueItemCompleted -= OnConstructionCompleted;
            StationHandler.StationBuildingQueueItemRushed -= OnConstructionRushed;
            StationHandler.StationLevelUpdated -= OnStationLevelUpdated;

            GameEventHandler.GameEventCompleted -= OnGameEventCompleted;
            MissionDetectionHandler.HintsReceived -= OnMissionHintsRecieved;
            GameEventHandler.GameEventAdded -= OnGameEventAdded;

            FleetHandler.FleetsAdded -= OnFleetsAdded;

            NotificationRelay.NotificationAdded -= OnPersistentNotificationAdded;
            NotificationRelay.NotificationsUpdated -= UpdatePersistentNotifications;
        }

        #endregion


        #region Temporary Notifications

        /// <summary>
        /// Without a ChatPanelPresenter instance the notification is dropped without output. Only
        /// the first affected location is used, and a notification with no locations passes the
        /// default HexIndex.
        /// </summary>
        void AddTemporaryNotificationToChat(Notification notification)
        {
            if (ChatPanelPresenter.Instance != null)
            {
                string message = notification.Message;
                HexIndex defaultLocation = notification.AffectedLocations.FirstOrDefault();
                string gotoHexString = UI_LinkFormatHelper.GetGotoHexString(defaultLocation, 
                                                                            message, 
                                                                            notification.ForceMode, 
                                                                            notification.Mode);
                ChatPanelPresenter.Instance.AddMessageToLog(gotoHexString);
            }
        }

        #endregion


        #region Persistent Notifications

        /// <summary>
        /// Clearing before filling lets this run more than once without duplicate-key errors from
        /// Add. Two initializers on the GameObject reporting the same Handles type still make Add
        /// throw.
        /// </summary>
        void LoadInitializers()
        {
            if (_persistentModuleInitializers == null)
            {
                _persistentModuleInitializers = new Dictionary<Type, APersistentNotificationItemInitializer>();
            }
            _persistentModuleInitializers.Clear();

            // Only components on this same GameObject are searched, so each initializer must sit
            // beside this controller.
            var initializers = gameObject.GetComponents(c => c is APersistentNotificationItemInitializer)
                                         .Cast<APersistentNotificationItemInitializer>();
            foreach (var initializer in initializers)
            {
                _persistentModuleInitializers.Add(initializer.Handles, initializer);
            }
        }

        void ClearPersistent()
        {
            PersistentNotificationPanel.Clear();
        }

        /// <summary>
        /// Any other notification type needs an initializer in the table, or the indexer below
        /// throws KeyNotFoundException.
        /// </summary>
        void OnPersistentNotificationAdded(PersistentNotification obj)
        {
            // A star mission's reward has a popup of its own, which marks it read when closed.
            var reward = obj as StarMissionRewardReceived;
            if (reward != null)
            {
                SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleStarMissionCompletePanel(reward);
                return;
            }
            PersistentNotificationPanel.Push(_persistentModuleInitializers[obj.GetType()], obj);
        }

        /// <summary>
        /// Rebuilds the whole panel from the relay's current list instead of patching it: clear,
        /// then push every notification in relay order, so the last one becomes the visible item.
        /// </summary>
        void UpdatePersistentNotifications()
        {
            ClearPersistent();
            var n = NotificationRelay.GetNotifications();
            foreach (PersistentNotification notification in n)
            {
                PersistentNotificationPanel.Push(_persistentModuleInitializers[notification.GetType()], notification);
            }
            // Push already refreshes the count after each item; this call also covers an empty
            // list, where no Push runs after the clear.
            PersistentNotificationPanel.UpdateCount();
        }

        #endregion


        #region Notification Definitions - Ships

        /// <summary>
        /// Each movement in the batch becomes its own chat notification at its destination cell.
        /// Raids and assaults are announced only when another player owns them, while returns are
        /// announced for any owner.
        /// </summary>
        void OnMovementStarted(MovementEvent[] moves)
        {
            foreach (MovementEvent move in moves)
            {
                var ns = new StringBuilder();
                var locs = new List<HexIndex>();

                var cell = Cell.At(move.To);
                NotificationInfo info;
                switch (move.Type)
                {
                    case MovementType.Raid:
                        if (move.GetOwner() == Player.Me)
                        {
                            // Only this movement is skipped; later movements in the same batch
                            // are still handled.
                            continue;
                        }

                        info = Localize.Notification(NotificationId.RaidIncoming);
                        ns.AppendLine(info.GetMessage(cell.Name));
                        break;
                    case MovementType.Assault:
                        if (move.GetOwner() == Player.Me)
                        {
                            continue;
                        }

                        info = Localize.Notification(NotificationId.AttackIncoming);
                        ns.AppendLine(info.GetMessage(cell.Name));
                        break;
                    case MovementType.Return:
                        info = Localize.Notification(NotificationId.Return);
                        ns.AppendLine(info.GetMessage(cell.Name));
                        break;
                    default:
                        // Other movement types are not announced here; the rest of the batch
                        // is still handled.
                        continue;
                }

                locs.Add(move.To);

                // Unlike OnMovementsEnded, the notification type comes from the localized info
                // here.
                var notification = Notification.Notify(info.Type, ns.ToString(), locs.ToArray());
                AddTemporaryNotificationToChat(notification);
            }
        }

        /// <summary>
        /// Each finished movement yields one chat notification, chosen by movement type and by
        /// whether the local player owns it.
        /// </summary>
        void OnMovementsEnded(MovementEvent[] moves)
        {
            foreach (MovementEvent move in moves)
            {
                // Every notification from this method is sent as Completion whatever the chosen
                // info's type is.
                NotificationType type = NotificationType.Completion;
                var ns = new StringBuilder();
                var locs = new List<HexIndex>();

                var cell = Cell.At(move.To);
                NotificationInfo info;

                // The target name falls back to the cell's string form; a station gives the
                // literal "station", and an outpost gives its definition name in lower case. Only
                // the own-player assault and raid messages use it.
                string targetName = cell.ToString();
                if (cell.HasStation)
                {
                    targetName = "station";
                }
                else if (cell.HasOutpost)
                {
                    targetName = cell.Outpost.Definition.Name.ToLower();
                }

                switch (move.Type)
                {
                    case MovementType.Assault:
                        if (move.GetOwner() == Player.Me)
                        {
                            info = Localize.Notification(NotificationId.Attacking);
                            ns.AppendLine(info.GetMessage(cell.Name, targetName));
                        }
                        else
                        {
                            info = Localize.Notification(NotificationId.Attacked);
                            // Appends the localized Attacked message with the cell and owner names.
                            ns.AppendLine(info.GetMessage(cell.Name, move.GetOwner().Name));
                        }

                        locs.Add(move.To);
                        break;
                    // Raid results add no location, so the chat line gets the default HexIndex
                    // from AddTemporaryNotificationToChat.
                    case MovementType.Raid:
                        if (move.GetOwner() == Player.Me)
                        {
                            info = Localize.Notification(NotificationId.Raiding);
                            ns.AppendLine(info.GetMessage(cell.Name, targetName));
                        }
                        else
                        {
                            info = Localize.Notification(NotificationId.Raided);
                            ns.AppendLine(info.GetMessage(cell.Name, move.GetOwner().Name));
                        }
                        break;
                    case MovementType.BuildOutpost:
                        info = Localize.Notification(NotificationId.BuildOutpost);
                        ns.AppendLine(info.GetMessage());
                        locs.Add(move.To);
                        break;
                    case MovementType.UpgradeOutpost:
                        info = Localize.Notification(NotificationId.UpgradeOutpost);
                        ns.AppendLine(info.GetMessage(cell.Name));
                        locs.Add(move.To);
                        break;
                    case MovementType.Scan:
                        if (move.GetOwner() == Player.Me)
                        {
                            info = Localize.Notification(NotificationId.Scanning);
                            ns.AppendLine(info.GetMessage());
                        }
                        else
                        {
                            info = Localize.Notification(NotificationId.Scanned);
                            ns.AppendLine(info.GetMessage());
                        }

                        locs.Add(move.To);
                        break;
                    case MovementType.Recon:
                        if (move.GetOwner() == Player.Me)
                        {
                            info = Localize.Notification(NotificationId.Reconning);
                            ns.AppendLine(info.GetMessage());
                        }
                        else
                        {
                            info = Localize.Notification(NotificationId.Reconned);
                            ns.AppendLine(info.GetMessage());
                        }

                        locs.Add(move.To);
                        break;
                    case MovementType.Supply:
                        info = Localize.Notification(NotificationId.Freight);
                        ns.AppendLine(info.GetMessage(cell.Name));
                        locs.Add(move.To);
                        break;
                    // All move and return types share one branch. Only the foreign-owner case
                    // appends a message.
                    case MovementType.Move:
                    case MovementType.Return:
                    case MovementType.ReturnFromAttack:
                    case MovementType.ReturnFromScan:
                    case MovementType.ReturnFromRecon:
                    case MovementType.ReturnFromSupply:
                    case MovementType.ReturnFromUpgradeOutpost:
                        if (move.GetOwner() == Player.Me)
                        {
                            info = Localize.Notification(NotificationId.ReturnFromRaid);
                        }
                        else
                        {
                            info = Localize.Notification(NotificationId.ReturnFromScanByForeigners);
                            ns.AppendLine(info.GetMessage(cell.Name));
                        }
                        locs.Add(move.To);
                        break;
                    default:
                        // An unhandled movement type is skipped; the remaining movements are
                        // still handled.
                        continue;
                }

                var notification = Notification.Notify(type, ns.ToString(), locs.ToArray());
                AddTemporaryNotificationToChat(notification);
            }
        }

        #endregion


        #region Notification Definitions - Station

        /// <summary>
        /// The count shown is the full requested Amount; the completion handler below shows
        /// AmountRemaining instead.
        /// </summary>
        void OnUnitProductionStarted(Station s, UnitProductionRequest production)
        {
            var info = Localize.Notification(NotificationId.UnitProductionStarted);
            var unitName = Localize.ShipClass(production.UnitType).ClassName;
            var notification = Notification.Notify(info.Type, info.GetMessage(s.Name, production.Amount, unitName), s.Position);
            AddTemporaryNotificationToChat(notification);
        }

        /// <summary>
        /// The message arguments run count, class name, station name, unlike the started and ended
        /// messages, which put the station name first.
        /// </summary>
        void OnUnitsDelivered(Station s, UnitProductionRequest production, int delivered)
        {
            var info = Localize.Notification(NotificationId.UnitsDelivered);
            var unitName = Localize.ShipClass(production.UnitType).ClassName;
            var notification = Notification.Notify(info.Type,
                                                    info.GetMessage(delivered, unitName, s.Name),
                                                    s.Position);
            AddTemporaryNotificationToChat(notification);
        }

        void OnUnitProductionEnded(Station s, UnitProductionRequest production)
        {
            var info = Localize.Notification(NotificationId.UnitProductionEnded);
            var unitName = Localize.ShipClass(production.UnitType).ClassName;
            var notification = Notification.Notify(info.Type,
                                                    info.GetMessage(s.Name, production.AmountRemaining, unitName),
                                                    s.Position);
            AddTemporaryNotificationToChat(notification);
        }

        void OnConstructionStarted(Station station, ConstructionRequest construction)
        {
            var info = Localize.Notification(NotificationId.ConstructionStarted);
            var notification = Notification.Notify(info.Type,
                                                    info.GetMessage(station.Name, construction),
                                                    station.Position);
            AddTemporaryNotificationToChat(notification);
        }

        /// <summary>
        /// A cancelled construction posts nothing to chat.
        /// </summary>
        void OnConstructionCanceled(Station s, ConstructionRequest construction)
        {
        }

        void OnConstructionCompleted(Station station, ConstructionRequest construction)
        {
            var info = Localize.Notification(NotificationId.ConstructionCompleted);
            var notification = Notification.Notify(info.Type,
                                                    info.GetMessage(station.Name, construction),
                                                    station.Position);
            AddTemporaryNotificationToChat(notification);
        }

        void OnConstructionRushed(Station station)
        {
            var info = Localize.Notification(NotificationId.ConstructionRushed);
            var notification = Notification.Notify(info.Type,
                                                    info.GetMessage(station.Name),
                                                    station.Position);
            AddTemporaryNotificationToChat(notification);
        }

        /// <summary>
        /// Level changes of other players' stations are ignored.
        /// </summary>
        void OnStationLevelUpdated(Station station)
        {
            if (station.Owner == Player.Me)
            {
                var info = Localize.Notification(NotificationId.StationLevelUpdated);
                var notification = Notification.Notify(info.Type,
                                                        info.GetMessage(station.Name),
                                                        station.Position);
                AddTemporaryNotificationToChat(notification);
            }
        }

        #endregion


        #region Notification Defintions - Fleets

        /// <summary>
        /// Only fleets owned by PlayerManager.Me are announced, one chat line each at the fleet's
        /// position. For a station named "Station A" the line reads "Station A: " plus the
        /// localized class name, a space, the localized "global_officer" text and " assembled.".
        /// </summary>
        void OnFleetsAdded(params Fleet[] fleets)
        {
            foreach (var fleet in fleets.Where(x => x.Owner == PlayerManager.Me))
            {
                var ns = new StringBuilder();
                Prosper.Client.Localization.ShipClass shipClassName = Localize.ShipClass(fleet.Type);

                ns.Append(fleet.Station.Name);
                ns.Append(": " + shipClassName.ClassName)
                  .Append(" " + "global_officer".Loc(false) + " assembled.");

                var notification = Notification.Notify(NotificationType.Completion,
                                                        ns.ToString(),
                                                        fleet.Position);
                AddTemporaryNotificationToChat(notification);
            }
        }

        void OnGameEventCompleted(GameEvent gameEvent)
        {
            var ns = new StringBuilder();
            string completionStr = GetGameEventCompletionString(gameEvent);
            ns.Append(completionStr);

            var notification = Notification.Notify(NotificationType.Mission, ns.ToString(), gameEvent.Position);
            AddTemporaryNotificationToChat(notification);
        }

        /// <summary>
        /// The type tests run in this order, so an event matching more than one takes the first
        /// branch. A mission prefers its localized completion text and falls back to a formatted
        /// English line when no description exists.
        /// </summary>
        string GetGameEventCompletionString(GameEvent gameEvent)
        {
            if (gameEvent == null)
            {
                return string.Empty;
            }

            var mission = gameEvent as Mission;
            if (mission != null)
            {
                MissionInfo missionInfo = Localize.MissionDescription(mission);
                if (missionInfo != null)
                {
                    return missionInfo.Completion;
                }
                return string.Format("Your fleets have completed the '{0}' mission", mission.Name);
            }

            var fleetEvent = gameEvent as FleetEvent;
            if (fleetEvent != null)
            {
                return string.Format("Your fleets have completed the '{0}' fleet event", fleetEvent.Name);
            }

            var starMission = gameEvent as StarMission;
            if (starMission != null)
            {
                return string.Format("Your fleets have finished harvesting the {0}", starMission.Name);
            }

            return string.Format("Your fleets have completed '{0}'", gameEvent.Name);
        }

        /// <summary>
        /// Only missions produce a discovery line, using the Discovery text looked up by
        /// GameEventID; other event types leave the notification null and nothing is posted.
        /// </summary>
        void OnGameEventAdded(GameEvent ge)
        {
            Notification notification = null;
            if (ge is Mission)
            {
                var mission = ge as Mission;
                var ns = new StringBuilder();
                ns.Append(Localize.MissionDescription(mission.GameEventID).Discovery);
                notification = Notification.Notify(NotificationType.Discovery, ns.ToString(), mission.Position);
            }

            if (notification != null)
            {
                AddTemporaryNotificationToChat(notification);
            }
        }

        /// <summary>
        /// All hints in a batch collapse into one line placed at the first hint's position; three
        /// hints give "3 Anomalous readings detected.". The early return keeps hints[0] from being
        /// read on an empty array.
        /// </summary>
        void OnMissionHintsRecieved(params MissionHint[] hints)
        {
            if (hints.Length == 0)
            {
                return;
            }

            var ns = new StringBuilder();
            ns.Append(hints.Length + " Anomalous readings detected.");
            var notification = Notification.Notify(NotificationType.Discovery, ns.ToString(), hints[0].Position);
            AddTemporaryNotificationToChat(notification);
        }
        #endregion
    }
}
