/*
 * Card tab that lists owned cards with a nonzero AttachmentGroup, most recently received first,
 * and records when the player last viewed them. OnEnable subscribes to player, inventory, crafting
 * and salvage events and reads the stored last-viewed time. OnDisable unsubscribes and moves that
 * time to now only if a listed card arrived after it. Setup builds the list, applies the filter
 * and shows the player's prestige.
 */
using System.Linq;
using Assets.UI_Resources.UI_Scripts.Filters;
using Prosper;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons;

namespace Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CardsPanel
{
	public class CardInventoryPanelPresenter : ACardInventoryPanelPresenter
	{
		/// <summary>
		/// A key separate from the commodities tab's key, so the two tabs keep their own
		/// last-viewed time.
		/// </summary>
		private const string LAST_VIEWED_PREF_KEY = "cardsLastView";

		#region Setup

		protected void OnEnable()
		{
			PlayerHandler.PlayerInstanceChanged += OnPlayerChanged;
			PlayerHandler.PlayerInventoryChanged += OnInventoryChanged;
			NetworkRelay.AddListener(OperationCode.CraftAttachment, OnCraftingOccurred);
			NetworkRelay.AddListener(OperationCode.SalvageAttachment, OnCraftingOccurred);

			var lastViewedTime = StarbornePrefs.GetLong(LAST_VIEWED_PREF_KEY);
			_lastViewedTimeStamp = StarTime.At(lastViewedTime);
		}

		protected void OnDisable()
		{
			PlayerHandler.PlayerInstanceChanged -= OnPlayerChanged;
			PlayerHandler.PlayerInventoryChanged -= OnInventoryChanged;
			NetworkRelay.RemoveListener(OperationCode.CraftAttachment, OnCraftingOccurred);
			NetworkRelay.RemoveListener(OperationCode.SalvageAttachment, OnCraftingOccurred);

			// _cards is still null if Setup never ran, and then nothing is saved. The time is
			// saved only when a card is newer than the last view, so closing the tab without
			// anything new leaves the stored time unchanged.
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

			// The result is sorted newest first by the last-received ticks that OnDisable
			// compares. The list must be assigned before OnFilterChanged runs.
			_cards = _inventory
				.OwnedCards
				.Where(card => card.AttachmentGroup != 0)
				.OrderByDescending(card => _inventory.GetCardIdLastReceivedTicks(card.ID))
				.ToArray();

			OnFilterChanged();

			UpdatePrestigeValue();
		}

		#endregion

		#region Inventory Changed

		private void UpdatePrestigeValue()
		{
			View.PrestigeLabel.text = PlayerManager.Me.Prestige.ToString();
		}

		/// <summary>
		/// The prestige label is refreshed on every inventory change as well as at Setup.
		/// </summary>
		protected override void OnInventoryChanged()
		{
			base.OnInventoryChanged();

			UpdatePrestigeValue();
		}

		#endregion
	}
}
