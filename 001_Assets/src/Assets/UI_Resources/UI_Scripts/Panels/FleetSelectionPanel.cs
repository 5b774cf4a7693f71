/*
 * The view for the fleet list on a selected cell, holding the row prefab, the scrolling container
 * and the top info label. The presenter empties the container with Clear, then fills it through
 * CreateFleetItem.
 */
using Assets.Code.Components.Interface;
using Starborne.Client.Handlers;
using Starborne.Commons.Entities;
using Starborne.Commons.Events;
using Starborne.ClientModel.Handlers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class FleetSelectionPanel : ViewElement
    {
        [Header("Prefabs")]
        public GameObject FleetItemPrefab;
        
        [Header("UI Elements")]
        public RectTransform Container;
        public ScrollRect ScrollRect;
        public GameObject TopInfoContainer;
        public TextMeshProUGUI TopInfoLabel;
        public FleetOperationPanelPresenter OperationsPanel;
        
        public GameObject CreateFleetItem()
        {
            // Each new row is parented under Container, so Clear later removes it together with
            // the others.
            return Instantiate(FleetItemPrefab, Container);
        }

        public void Clear()
        {
            if (Container != null)
            {
                foreach (Transform c in Container.transform)
                {
                    // Unity's Destroy is deferred to the end of the frame, so removed rows still
                    // exist while the presenter rebuilds in the same frame.
                    Destroy(c.gameObject);
                }
            }
        }
    }
}
