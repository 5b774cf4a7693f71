/*
 * Station side panel view that holds the ship queue and building queue prefabs and instantiates
 * each one under its own transform through UI_PrefabImporter. Both methods also appear as
 * context-menu entries in the Unity editor.
 */
using Assets.Code.Components.Interface;
using Prosper.Entities.Stations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels {
    public class StationSidePanel : ViewElement {
        [Header("Queues")]
        public GameObject ShipQueuePrefab;
        public GameObject BuildingQueuePrefab;

        [ContextMenu("Import Ship Queue Prefab")]
        public GameObject CreateShipQueue() {
            return UI_PrefabImporter.Import(ShipQueuePrefab, transform);
        }

        [ContextMenu("Import Building Queue Prefab")]
        public GameObject CreateBuildingQueue() {
            return UI_PrefabImporter.Import(BuildingQueuePrefab, transform);
        }
    }
}
