/*
 * View that creates store offer items from a prefab inside a container and destroys all of them on
 * request.
 */
using Assets.Code.Components.Interface;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel
{
	public class StoreInventoryPanel : ViewElementFade
	{
		#region Properties

		[Header("Prefabs")]
		public GameObject StoreOfferPrefab; 

		[Header("Containers")]
		public RectTransform StoreOfferContainer;

		#endregion

		#region Store Offers

		public StoreOfferItem CreateStoreOfferItem()
		{
			var go = Instantiate(StoreOfferPrefab);

			// Passing false keeps the prefab's local layout values instead of preserving its world
			// position under the new parent.
			go.transform.SetParent(StoreOfferContainer, false);

			StoreOfferItem storeOfferPanel = go.GetComponent<StoreOfferItem>();

			return storeOfferPanel;
		}

		public void ClearStoreOffers()
		{
			foreach (Transform child in StoreOfferContainer)
			{
				// Unity destroys objects at the end of the frame, so the children stay in the
				// container until then and iterating while destroying is fine.
				Destroy(child.gameObject);
			}
		}

		#endregion
	}
}
