/*
 * Store card for one commander pack. Setup fills the description and cost text, loads artwork
 * after a generic placeholder, and shows a promo block with its text, countdown and pulsing
 * highlight only when the pack has a promo. Update rewrites the countdown every frame. Show
 * staggers the entrance animation by the item's index. OnClick opens the bundle panel for this
 * pack.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using DG.Tweening;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel;
using Starborne.Commons;
using Starborne.Commons.Entities.GlobalInventory;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel
{
	public class StoreBundleItem : ViewElementFade
	{
		#region Properties

		public Button Button;
		public Image BundleImage;
		public TMPro.TextMeshProUGUI BundleText;

		public GameObject PromoContainer;
		public TMPro.TextMeshProUGUI PromoText;
		public TMPro.TextMeshProUGUI PromoTime;
		public Image PromoHighlight;

		private CommanderPackViewModel _viewModel;
		/// <summary>
		/// UTC moment the promo ends, set only when a promo is active.
		/// </summary>
		private DateTime _promoExpirationDate;

		#endregion

		#region Setup

		public void Setup(CommanderPackViewModel viewModel)
		{
			_viewModel = viewModel;

			var bundleText = $"{_viewModel.CommanderPack.Description}" +
				$"\n\n\n\n<align=center><size=24>{"<sprite=\"ResIcons\" name=\"Currency\">" + UI_Manager.Primary(_viewModel.CommanderPack.Cost.ToString())}</size></align>";

			BundleText.text = bundleText;

			BundleImage.sprite = UIImageHandler.Instance.GenericSprite;
			UIImageHandler.Instance.GetBundleArtwork(_viewModel.CommanderPack.IconType, sprite => 
			{
				BundleImage.sprite = sprite;
			});

			var isPromoActive = !string.IsNullOrEmpty(_viewModel.CommanderPack.Promo);

			PromoContainer.SetActive(isPromoActive);

			if (isPromoActive)
			{
				PromoText.text = _viewModel.CommanderPack.Promo;

				// PromoTime is read as milliseconds since the Unix epoch. For example, 86,400,000
				// is one day after the epoch.
				_promoExpirationDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) + TimeSpan.FromMilliseconds(_viewModel.CommanderPack.PromoTime);

				SetPromoExpiration();

				// A loop count of -1 repeats forever. Yoyo fades the highlight to 0.1 alpha over
				// 0.8 seconds and back again.
				PromoHighlight.DOFade(.1f, .8f)
					.SetLoops(-1, LoopType.Yoyo);
			}
		}

		#endregion

		#region Update

		/// <summary>
		/// The countdown is rewritten every frame, whether or not the promo block is shown.
		/// </summary>
		public override void Update()
		{
			base.Update();

			SetPromoExpiration();
		}

		private void SetPromoExpiration()
		{
			var remainingTime = _promoExpirationDate - StarTime.Now;

			// TotalDays is truncated to whole days and the remaining parts are zero-padded. For
			// example, 1 day, 2 h, 3 min, 4 s and 5 ms gives "1days 02hours 03:04:005".
			PromoTime.text = $"<align=right>{(int)remainingTime.TotalDays}days {remainingTime.Hours:00}hours <mspace=2.2em>{remainingTime.Minutes:00}:{remainingTime.Seconds:00}:{remainingTime.Milliseconds:000}</mspace></align>";
		}

		public override void Show(int index = 0)
		{
			if (FadeOnEnter)
			{
				// The delay grows by 0.2 s per position, so index 2 starts after 0.4 s.
				var delay = index * 0.2f;

				Fade(false, delay: delay);

				//move the actual elements not the parent to prevent twoning/snapping
				var child = transform.GetChild(0);

				// From() makes the child start at local y = 40 and ease back to its laid-out
				// position.
				child.DOLocalMoveY(40, 0.5f)
					.From()
					.SetDelay(delay)
					.SetEase(Ease.OutCirc);

				// The text starts invisible and fades in 0.3 s after the card's own delay.
				BundleText.alpha = 0;
				BundleText.DOFade(1f, 0.8f)
					.SetDelay(delay + .3f);
			}
		}

		#endregion

		#region UI Actions

		public void OnClick()
		{
			// The presenter sits on the same GameObject as the panel. It is given the model before
			// the panel is shown.
			ViewBundlePanel viewBundlePanel = UI_PanelManager.Instance.Show<ViewBundlePanel>();
			var viewBundlePanelPresenter = viewBundlePanel.GetComponent<ViewBundlePanelPresenter>();

			viewBundlePanelPresenter.Setup(_viewModel);

			viewBundlePanel.Show();
		}

		#endregion
	}
}
