/*
 * Holds the parts of the fleet operations panel: an info label, a toggle group and a container for
 * operation items. Each new item gets a reference back to this panel, so its hover handlers can
 * write to InfoLabel.
 */
using Assets.Code.Components.Interface;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.UI_Resources.UI_Scripts.Panels.FleetOperations;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class FleetOperationPanel : ViewElementFade
    {
        [Header("Fleet Operations")]
        public TextMeshProUGUI InfoLabel;
        public ToggleGroupCustom ToggleGroup;
        public GameObject OperationPrefab;
        public RectTransform OperationContainer;

        public GameObject CreateOperationItem()
        {
            var go = Instantiate(OperationPrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            go.transform.SetParent(OperationContainer, false);
            go.GetComponent<FleetOperationItem>().Panel = this;

            return go;
        }

        public void Clear()
        {
            InfoLabel.text = string.Empty;

            foreach (Transform child in OperationContainer)
            {
                // Destroy takes effect at the end of the frame, so the old children stay in the
                // container until then.
                Destroy(child.gameObject);
            }
        }
    }
}
