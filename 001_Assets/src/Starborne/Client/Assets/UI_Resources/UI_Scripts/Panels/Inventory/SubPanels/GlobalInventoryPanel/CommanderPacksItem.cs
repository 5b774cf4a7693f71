/*
 * Shows one commander pack's name, artwork and available count, and can open the bundle view for
 * it. While enabled it listens for PacksAvailableUpdated, so the count follows the handler's
 * updates. Setup fills the fields, shows the cached count and then asks for a fresh one.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel;
using Starborne.Commons.Entities.GlobalInventory;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.GlobalInventoryPanel
{
	public class CommanderPacksItem : ViewElement
	{
		public Image PackImage;
		public TMPro.TextMeshProUGUI Description;
		public TMPro.TextMeshProUGUI Available;

		private CommanderPackViewModel _viewModel;

		public override void OnEnable()
		{
			base.OnEnable();

			GlobalInventoryHandler.PacksAvailableUpdated += OnPacksAvailableUpdated;
		}

		public override void OnDisable()
		{
			base.OnDisable();

			GlobalInventoryHandler.PacksAvailableUpdated -= OnPacksAvailableUpdated;
		}

		private void OnPacksAvailableUpdated(int available)
		{
			var sb = new System.Text.StringBuilder();

			// The text has two lines, the count and then the word, for example "3" over
			// "Available".
			sb.AppendLine(available.ToString());
			sb.AppendLine("Available");

			Available.text = sb.ToString();
		}

		public void Setup(CommanderPackViewModel viewModel)
		{
			_viewModel = viewModel;
			Description.text = viewModel.CommanderPack.Name;

			// The generic sprite stays visible until the artwork callback replaces it.
			PackImage.sprite = UIImageHandler.Instance.GenericSprite;
			UIImageHandler.Instance.GetBundleArtwork(viewModel.CommanderPack.IconType, sprite =>
			{
				PackImage.sprite = sprite;
			});

			// The cached value is shown at once. The refresh that follows reaches this item only
			// through the event subscribed in OnEnable.
			OnPacksAvailableUpdated(GlobalInventoryHandler.Instance.PacksAvailable);
			GlobalInventoryHandler.Instance.UpdatePacksAvailable();
		}

		public void ViewPack()
		{
			var viewBundlePanel = UI_PanelManager.Instance.Show<ViewBundlePanelPresenter>();

			// Uses the model stored by Setup, so Setup must run before the pack is viewed.
			viewBundlePanel.Setup(_viewModel);
		}
	}
}
