/*
 * Holds the building item prefab and the container that rows go into. It creates rows under that
 * container and destroys every existing child row when asked.
 */
using Assets.Code.Components.Interface;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class BuildingsPanel : ViewElement
    {
        //Prefabs
        public GameObject BuildingItemPrefab;

        //Containers
        public RectTransform BuildingContainer;

        public GameObject CreateBuildingItem()
        {
            var item = Instantiate(BuildingItemPrefab);
            // Passing false keeps the prefab's local layout values relative to the container
            // instead of its world position.
            item.transform.SetParent(BuildingContainer, false);
            return item;
        }

        public void ClearContainer()
        {
            foreach (Transform child in BuildingContainer)
            {
                // Unity's Destroy takes effect at the end of the frame, so the children are still
                // present until then.
                Destroy(child.gameObject);
            }
        }
    }
}
