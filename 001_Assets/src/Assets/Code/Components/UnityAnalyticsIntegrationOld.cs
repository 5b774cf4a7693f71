/*
 * Reports gameplay actions to Unity Analytics as custom events. While the component is enabled it
 * listens to static station and game-event handler events. Each handler builds a small
 * string-keyed dictionary of details and sends it with Analytics.CustomEvent. Subscriptions are
 * added in OnEnable and removed in OnDisable, so events are reported only while the component is
 * active, and the static events stop referencing it once it is disabled.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using Starborne.Client.Handlers;
using Prosper.ClientObjects.Requests;
using Prosper;
using UnityEngine;
using UnityEngine.Analytics;
using Prosper.Entities.Stations;
using System;
using Prosper.GameEvents;
using Prosper.Handlers;
using Starborne.Commons.ClientObjects.Requests;
using Prosper.Localization;
using Prosper.Messages;
using Starborne.GameRules.Structures;

namespace Assets.Code.Components
{
    public class UnityAnalyticsIntegrationOld : MonoBehaviour
    {
        /// <summary>
        /// Adds event handlers
        /// </summary>
        [UsedImplicitly]
        private void OnEnable()
        {
            StationHandler.StationBuildingQueueItemStarted += onBuildingStarted;
            StationHandler.StationBuildingQueueItemCancelled += onBuildingCanceled;
            GameEventHandler.GameEventCompleted += onCompletedMission;
            GameEventHandler.GameEventAdded += OnMissionSpawned;
            StationHandler.UnitProductionStarted += OnUnitProduction;
        }

        /// <summary>
        /// Subtracts event handlers
        /// </summary>
        [UsedImplicitly]
        private void OnDisable()
        {
            StationHandler.StationBuildingQueueItemStarted -= onBuildingStarted;
            StationHandler.StationBuildingQueueItemCancelled -= onBuildingCanceled;
            GameEventHandler.GameEventCompleted -= onCompletedMission;
            GameEventHandler.GameEventAdded -= OnMissionSpawned;
            StationHandler.UnitProductionStarted -= OnUnitProduction;
        }

        private void OnMissionSpawned(GameEvent gameEventSpawned)
        {
        }

        private void onCompletedMission(GameEvent gameEvent)
        {
            // Only Mission instances are reported and every other GameEvent type is ignored, which
            // also makes the cast to Mission below valid.
            if (gameEvent is Mission)
            {
                string ce = "MissionCompleted";
                // The payload carries the player's global id, the mission id, the OneLiner text
                // from Localize.MissionDescription and the mission position, all as strings except
                // the player id.
                var d = new Dictionary<string, object>
                {
                    {"Player", Player.Me.GlobalId },
                    {"MissionId", gameEvent.Id.ToString()},
                    {"MissionOneLiner", Localize.MissionDescription((Mission) gameEvent).OneLiner},
                    {"MissionPosition", gameEvent.Position.ToString()}
                };
                Analytics.CustomEvent(ce, d);
            }
        }

        #region onBuildingStarted (production related events)
        private void onBuildingStarted(Station station, ConstructionRequest construction)
        {
            string ce = "BuildingConstructedOrUpgraded";
            var d = new Dictionary<string, object>();
            // The building's readable name is looked up from its BuildingRules definition by type
            // id, so the event carries a name rather than the raw id.
            d.Add("Building", BuildingRules.GetDefinition(construction.BuildingTypeId).Name);
            Analytics.CustomEvent(ce, d);
        }
        #endregion

        #region onBuildingCanceled (production related events)
        private void onBuildingCanceled(Station station, ConstructionRequest construction)
        {
            // A cancellation is sent under the same event name as a started building and is told
            // apart only by the "CanceledBuilding" key in place of "Building".
            string ce = "BuildingConstructedOrUpgraded";
            var d = new Dictionary<string, object>();
            d.Add("CanceledBuilding", BuildingRules.GetDefinition(construction.BuildingTypeId).Name);
            Analytics.CustomEvent(ce, d);
        }
        #endregion

        #region onProductionFinished (production related events)
        private void OnUnitProduction(Station station, UnitProductionRequest unitProduction)
        {
            var d = new Dictionary<string, object> { { "UnitType", unitProduction.UnitType.ToString() } };
            // One event is sent per produced unit, all sharing the same dictionary: an Amount of 3
            // sends three identical "UnitProduction" events, and an Amount of 0 or less sends
            // none.
            for (var i = 0; i < unitProduction.Amount; i++ )
            {
                Analytics.CustomEvent("UnitProduction", d);
            }
        }
        #endregion

        #region onSendMessage (Message related events)

        private static void SendMessage(PlayerMessage message)
        {
            // Message events carry only the message type, converted to a string.
            string ce = "MessengerUsage";
            var d = new Dictionary<string, object>();
            d.Add("MessageType", message.Type.ToString());
            Analytics.CustomEvent(ce, d);
        }
        #endregion

    }
}
