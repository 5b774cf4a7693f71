/*
 * Mirrors the card tab for owned cards whose AttachmentGroup is zero. It keeps its own last-viewed
 * key and resets paging to the first page each time it is enabled. After filtering it builds the
 * current page instead of updating prestige. Subscriptions in OnEnable and OnDisable match the
 * card tab's.
 */
using System.Linq;
using Assets.UI_Resources.UI_Scripts.Filters;
using Prosper;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CommoditiesPanel
{
	public class CommoditiesPanelPesenter : ACardInventoryPanelPresenter
	{
		/// <summary>
		/// A separate key, so viewing commodities does not mark cards as viewed.
		/// </summary>
		private const string LAST_VIEWED_PREF_KEY = "commoditiesLastView";

		#region Setup

		protected void OnEnable()
		{
			PlayerHandler.PlayerInstanceChanged += OnPlayerChanged;
			PlayerHandler.PlayerInventoryChanged += OnInventoryChanged;
			NetworkRelay.AddListener(OperationCode.CraftAttachment, OnCraftingOccurred);
			NetworkRelay.AddListener(OperationCode.SalvageAttachment, OnCraftingOccurred);

			// Each time the tab opens it shows the first page.
			_currentPage = 0;
			var lastViewedTime = StarbornePrefs.GetLong(LAST_VIEWED_PREF_KEY);
			_lastViewedTimeStamp = Starborne.Commons.StarTime.At(lastViewedTime);
		}

		protected void OnDisable()
		{
			PlayerHandler.PlayerInstanceChanged -= OnPlayerChanged;
			PlayerHandler.PlayerInventoryChanged -= OnInventoryChanged;
			NetworkRelay.RemoveListener(OperationCode.CraftAttachment, OnCraftingOccurred);
			NetworkRelay.RemoveListener(OperationCode.SalvageAttachment, OnCraftingOccurred);

			if (_cards != null && _cards.Any(card => _inventory.GetCardIdLastReceivedTicks(card.ID) > _lastViewedTimeStamp.Ticks))
			{
				_lastViewedTimeStamp = StarTime.Now;
				StarbornePrefs.SetLong(LAST_VIEWED_PREF_KEY, _lastViewedTimeStamp.Ticks);
				StarbornePrefs.Save();
			}
		}

		public override void Setup(FilterControl filterControl)
		{
			base.Setup(filterControl);

			// This is the complement of the card tab's filter, so each owned card appears in
			// exactly one of the two tabs.
			_cards = _inventory
				.OwnedCards
				.Where(card => card.AttachmentGroup == 0)
				.OrderByDescending(card => _inventory.GetCardIdLastReceivedTicks(card.ID))
				.ToArray();

			OnFilterChanged();

			// Runs after OnFilterChanged, so the page is built from the filtered list.
			SetupCurrentPage();
		}

		#endregion
	}
}
