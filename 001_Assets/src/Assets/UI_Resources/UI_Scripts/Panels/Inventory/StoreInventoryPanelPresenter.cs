/*
 * Loads bundle offers from the web service and lists them in the store inventory view. Setup only
 * sends the request, and the reply arrives through the OffersReceived event, which is subscribed
 * only while the component is enabled. A failed reply opens a generic info panel that lists the
 * errors. A successful reply rebuilds the list with one sorted item per offer. OnDisable
 * unsubscribes and empties the list.
 */
using Assets.UI_Resources.UI_Scripts.Filters;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Shared.WebCore.ResponseModels;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory
{
	public class StoreInventoryPanelPresenter : Presenter<SubPanels.StoreInventoryPanel.StoreInventoryPanel>, IInventorySubPanelPresenter
	{
		#region Setup

		protected void OnEnable()
		{
			WebCoreService.OffersReceived += OnOffersReceived;
		}

		protected void OnDisable()
		{
			WebCoreService.OffersReceived -= OnOffersReceived;

			// Emptying the list here means that enabling the panel again starts from an empty
			// container until the next reply arrives.
			View.ClearStoreOffers();
		}

		private void OnOffersReceived(WebCoreResponse<OffersResponseModel> webCoreResponse)
		{
			if (!webCoreResponse.IsSuccess)
			{
				var sb = new StringBuilder();
				sb.AppendLine("Failed to get offers:");
				sb.AppendLine();

				foreach (var error in webCoreResponse.Errors)
				{
					sb.AppendLine(error);
				}

				var genericPanel = UI_PanelManager.Instance.Show<GenericInfo>();

				genericPanel.Setup(sb.ToString());
				return;
			}

			// Runs only when the request succeeded.
			SetupOffers(webCoreResponse.Content.BundleOffers.ToArray());
		}

		public virtual void Setup(FilterControl filterControl)
		{
			WebCoreService.Instance.GetOffers();
		}

		public void SetupOffers(params OfferResponseModel[] offers)
		{
			// Clearing first stops a repeated reply from adding a second copy of every offer.
			View.ClearStoreOffers();

			var index = 0;
			// Descending on a bool puts true first, so offers limited to one per player come
			// first, then the rest by bundle count ascending. For example, (limited, 5), (free,
			// 1), (free, 10) stay in that order.
			foreach (var offer in offers.OrderByDescending(o => o.IsLimitedToOnePerPlayer).ThenBy(o => o.AmountOfBundles))
			{
				var storeOfferItem = View.CreateStoreOfferItem();

				storeOfferItem.Setup(offer);
				// The index is the item's position in the sorted order and is passed so each item
				// can offset its entrance.
				storeOfferItem.Show(index);

				index ++;
			}
		}

		public GameObject GetGameObject()
		{
			return gameObject;
		}

		public void OnFilterChanged()
		{
		}

		#endregion
	}
}
