/*
 * Fills the bundle panel from a commander pack view model: artwork loads asynchronously over a
 * generic placeholder, the claim label and button colours reflect pack availability, and one item
 * is created per distinct cache template and per distinct card. Purchase either starts a pack
 * transaction or, with none left, offers a dialog that opens the store in the inventory panel.
 * While enabled it listens for the platinum spending response and dismisses its panel when one
 * arrives.
 */
using Assets.UI_Resources.UI_Scripts;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Prosper;
using Prosper.Attributes.Cards;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.ViewBundle.BundleItems;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Entities.GlobalInventory;
using ExitGames.Client.Photon;
using Starborne.Commons;
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class ViewBundlePanelPresenter : Presenter<ViewBundlePanel>
    {
        private CommanderPackViewModel _viewModel;

        protected void OnEnable()
        {
            // Registered here and removed in OnDisable, so responses reach a hidden panel never.
            NetworkRelay.AddListener((OperationCode)OpCode.RequestPurchasePlatSpending, OnRequestPlatSpendingResponse);
        }

        protected void OnDisable()
        {
            NetworkRelay.RemoveListener((OperationCode)OpCode.RequestPurchasePlatSpending, OnRequestPlatSpendingResponse);
        }

        public void Setup(CommanderPackViewModel viewModel)
        {
            _viewModel = viewModel;

            // The placeholder stays until the callback supplies the artwork.
            View.PackImage.sprite = UIImageHandler.Instance.GenericSprite;
            UIImageHandler.Instance.GetBundleArtwork(viewModel.CommanderPack.IconType, delegate(Sprite sprite)
            {
                View.PackImage.sprite = sprite;
            });

            View.PackNameLabel.text = viewModel.CommanderPack.Name;
            View.PackDescriptionText.text = viewModel.CommanderPack.Description;

            var hasPacksAvailable = GlobalInventoryHandler.Instance.HasPacksAvailable();
            var availableAmount = GlobalInventoryHandler.Instance.PacksAvailable;
            var packsAvailableColorTag = hasPacksAvailable ? "<style=\"positive\">" : "<style=\"negative\">";
            // With 3 packs available this reads "Claim a Pack" and "(3 available)" in the positive
            // style; with none, the negative style.
            var packsAvailableText = $"<size=16>{packsAvailableColorTag}Claim a Pack\n({availableAmount} available)</style></size>";

            View.ClaimLabel.text = packsAvailableText;

            // Both button colour setters always get the same setting.
            var colorSetting = !hasPacksAvailable ? UI_ColorSetterSingle.ColorSettings.Generic : UI_ColorSetterSingle.ColorSettings.BehaviorStyle;
            View.ClaimButtonColorSetter.ColorSetting = colorSetting;
            View.ClaimButtonBgColorSetter.ColorSetting = colorSetting;

            SetupBundleItems();
        }

        private void SetupBundleItems()
        {
            // Clearing first keeps a repeated Setup from duplicating items.
            View.Clear();

            var cachesGrouping = new List<ACache>();
            // Distinct keeps first-seen order; each template ID maps to the first matching cache
            // in Caches.
            foreach (var cacheTemplateId in _viewModel.CommanderPack
                .CacheIds
                .Distinct())
            {
                var cache = _viewModel.Caches
                    .FirstOrDefault(c => c.TemplateId == cacheTemplateId);

                cachesGrouping.Add(cache);
            }

            // One index runs across caches then cards, so with two cache groups the first card
            // shows at 2.
            var index = 0;
            foreach (var cache in cachesGrouping)
            {
                // Cache counts come from Caches entries, while card counts below come from CardIds
                // occurrences.
                var groupCount = _viewModel.Caches
                    .Count(c => c.TemplateId == cache.TemplateId);

                var packItem = View.CreateCachePackItem();
                packItem.Setup(cache, groupCount);
                packItem.Show(index);
                index++;
            }

            var cardIdGrouping = _viewModel.CommanderPack
                .CardIds
                .Distinct();

            foreach (var cardId in cardIdGrouping)
            {
                var card = CardHandler.GetCardWithId(cardId);
                // CardIds 5, 5, 9 give card 5 a count of 2 and card 9 a count of 1.
                var groupCount = _viewModel.CommanderPack.CardIds.Count(id => id == cardId);

                var packItem = View.CreateCardPackItem();
                packItem.Setup(card, groupCount);
                packItem.Show(index);
                index++;
            }
        }

        public void OnPurchaseClicked()
        {
            var hasPacksAvailable = GlobalInventoryHandler.Instance.HasPacksAvailable();

            if (hasPacksAvailable)
            {
                GlobalInventoryHandler.Instance.StartStorePackTransaction(_viewModel.CommanderPack);
            }
            else
            {
                // Without packs, a dialog appears only when the current exclusive panel has an
                // inventory presenter; its callback opens that presenter's store view.
                var inventoryPresenter = UI_PanelManager.Instance.CurrentExclusivePanel.GetComponent<InventoryPanelPresenter>();
                if (inventoryPresenter != null)
                {
                    var dialog = UI_PanelManager.Instance.ToggleGenericDialog();

                    var confirmText = $"There are no {_viewModel.CommanderPack.Name}s available.\n\nMore can be obtained through the Black Market.";

                    dialog.Setup(confirmText, "OK", "View Black Market", null, delegate
                    {
                        inventoryPresenter.Setup("store");
                    }, true, true);
                }
            }
        }


        private void OnRequestPlatSpendingResponse(OperationResponse response)
        {
            // Any response dismisses the panel, whatever it contains.
            UI_PanelManager.Instance.Dismiss(gameObject);
        }
    }
}
