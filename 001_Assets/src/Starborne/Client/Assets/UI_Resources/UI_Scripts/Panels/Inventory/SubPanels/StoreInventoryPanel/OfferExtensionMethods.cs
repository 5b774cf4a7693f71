/*
 * Builds the rich-text label for a store offer: the description, the bundle count with the pack
 * name, and the price with its currency symbol.
 */
using Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.Shared.WebCore.ResponseModels;
using Starborne.Shared.WebCore.Utilities;
using UnityEngine;
namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel
{
	public static class OfferExtensionMethods
	{
		public static string GetOfferText(this OfferResponseModel offer)
		{
			var commanderPackName = GlobalInventoryHandler.Instance.CommanderPackUsed.CommanderPack.Name;
			// A null description becomes empty. The name gets an "s" only when the count is above
			// 1, so 1 gives "1x Name" and 3 gives "3x Names". The pack name always comes from the
			// pack in use, not from the offer.
			var offerText = $"<align=center><size=12>{offer.Description ?? string.Empty}</size>\n\n<size=16>{offer.AmountOfBundles}x {(offer.AmountOfBundles <= 1 ? commanderPackName : commanderPackName + "s")}" +
					$"\n\n{CurrencyCodeMapper.GetSymbol(offer.Currency)}{UI_Manager.Primary(offer.GetCostWithDecimals())}</size></align>";

			return offerText;
		}
	}
}
