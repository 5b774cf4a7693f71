/*
 * Builds and tears down the rows of the garrison list. CreateGarrisonItem instantiates the prefab
 * under Container and links the new row back to this panel, and Clear destroys every child of
 * Container. The three labels are filled by GarrisonPanelPresenter and GarrisonItem.
 */
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class GarrisonPanel : ViewElement
    {
        [Header("Prefabs")]
        public GameObject GarrisonItemPrefab;

        [Header("UI Elements")]
        public RectTransform Container;
        public TextMeshProUGUI GarrisonIsEmptyLabel;
        public TextMeshProUGUI TotalGarrisonStatsLabel;
        public TextMeshProUGUI HoveredGarrisonStatsLabel;

        public GarrisonItem CreateGarrisonItem()
        {
            var obj = Object.Instantiate(GarrisonItemPrefab);
            obj.transform.SetParent(Container, false);
            var garrisonItem = obj.GetComponent<GarrisonItem>();
            garrisonItem.Panel = this;
            return garrisonItem;
        }

        public void Clear()
        {
            if (Container != null)
            {
                foreach (Transform t in Container.transform)
                {
                    // Destroy is deferred until the end of the frame, so the old rows still exist
                    // while the new ones are created.
                    Object.Destroy(t.gameObject);
                }
            }
        }
    }
}
