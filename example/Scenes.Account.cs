// The account's part of the scenes: the UI manager's colour scheme, the image handler's pack
// artwork names, a graphic where a colour setter sits, and the inventory panel as its prefab has
// it: a tab object for each section with its view and presenter, and the row prefabs of the tabs
// and of the pack view with their items.
using System;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CachePanel;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CardsPanel;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CommoditiesPanel;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.GlobalInventoryPanel;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.ViewBundle.BundleItems;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The boot scene's UI manager, its default colour scheme a swatch for each colour, as the
		/// scheme asset has them.
		/// </summary>
		public static GameObject UiManager()
		{
			var root = Root("UI_Manager", typeof(UI_Manager));
			var scheme = root.GetComponent<UI_Manager>().DefaultColorScheme = ScriptableObject.CreateInstance<ColorScheme>();
			foreach (var swatch in typeof(ColorScheme).GetFields().Where(field => field.FieldType == typeof(ColorSwatch)))
			{
				swatch.SetValue(scheme, ScriptableObject.CreateInstance<ColorSwatch>());
			}
			return root;
		}

		/// <summary>
		/// The boot scene's image handler, with the name of the bundle artwork for the pack icon
		/// type the store and the account tab draw, and the fleets' and stations' images.
		/// </summary>
		public static GameObject ImageHandler()
		{
			var root = new GameObject("UIImageHandler", typeof(UIImageHandler));
			root.GetComponent<UIImageHandler>().BundleTypeSpriteNames[1] = "commander_pack";
			FurnishImages(root.GetComponent<UIImageHandler>());
			return root;
		}

		/// <summary>
		/// The inventory's tabs and the rows of the inventory and pack panels, the payment
		/// confirmation's terms tick box, then a graphic for each colour setter that has none to
		/// colour.
		/// </summary>
		private static void FurnishAccount(GameObject prefab)
		{
			var inventory = prefab.GetComponent<InventoryPanel>();
			if (inventory)
			{
				inventory.CardsInventoryPanel = Tab(inventory.CardsInventoryPanel, typeof(CardInventoryPanel), typeof(CardInventoryPanelPresenter));
				inventory.CommodityInventoryPanel = Tab(inventory.CommodityInventoryPanel, typeof(CommoditiesPanel), typeof(CommoditiesPanelPesenter));
				inventory.CacheInventoryPanel = Tab(inventory.CacheInventoryPanel, typeof(CacheInventoryPanel), typeof(CacheInventoryPanelPresenter));
				inventory.GlobalInventoryPanel = Tab(inventory.GlobalInventoryPanel, typeof(GlobalInventoryPanel), typeof(GlobalInventoryPanelPresenter));
				inventory.StoreInventoryPanel = Tab(inventory.StoreInventoryPanel, typeof(StoreInventoryPanel), typeof(StoreInventoryPanelPresenter));
			}
			foreach (var cards in prefab.GetComponentsInChildren<CardInventoryPanel>(true))
			{
				cards.CardSlotPrefab = Row("CardSlot", typeof(InventorySlot)).GetComponent<InventorySlot>();
				cards.CardItemPrefab = Row("CardItem", typeof(Image), typeof(CardItem)).GetComponent<CardItem>();
			}
			foreach (var store in prefab.GetComponentsInChildren<StoreInventoryPanel>(true))
			{
				store.StoreOfferPrefab = Row("StoreOffer", typeof(StoreOfferItem));
			}
			foreach (var account in prefab.GetComponentsInChildren<GlobalInventoryPanel>(true))
			{
				account.CommanderPackPrefab = Row("CommanderPack", typeof(CommanderPacksItem)).GetComponent<CommanderPacksItem>();
				account.AvatarPrefab = Row("Avatar", typeof(GlobalAvatarItem)).GetComponent<GlobalAvatarItem>();
			}
			foreach (var bundle in prefab.GetComponentsInChildren<ViewBundlePanel>(true))
			{
				bundle.CardPackItemPrefab = Row("CardPackItem", typeof(CardBundleItem));
				bundle.CachePackItemPrefab = Row("CachePackItem", typeof(CacheBundleItem));
				bundle.VanityItemPrefab = Row("VanityItem", typeof(VanityBundleItem));
			}
			foreach (var payment in prefab.GetComponentsInChildren<PayementConfirmationPanel>(true))
			{
				// The terms' tick box is in no group, so Setup can untick it for each offer.
				payment.Toggle.group = null;
			}
			FurnishColorSetters(prefab);
		}

		/// <summary>
		/// A tab object in place of the blank one: the sub-panel's view and presenter, off until
		/// its tab is shown.
		/// </summary>
		private static GameObject Tab(GameObject blank, params Type[] components)
		{
			var tab = PlaceholderPrefab.Create(blank.name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
			tab.transform.SetParent(blank.transform.parent, false);
			UnityEngine.Object.DestroyImmediate(blank);
			tab.SetActive(false);
			return tab;
		}

		/// <summary>
		/// A row prefab with its item component, its colour setters furnished.
		/// </summary>
		private static GameObject Row(string name, params Type[] components)
		{
			var row = PlaceholderPrefab.Create(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
			FurnishColorSetters(row);
			return row;
		}

		/// <summary>
		/// A colour setter colours the sprite, image or text on its object: an Image where it has
		/// none.
		/// </summary>
		private static void FurnishColorSetters(GameObject prefab)
		{
			foreach (var setter in prefab.GetComponentsInChildren<UI_ColorSetterSingle>(true))
			{
				if (!setter.GetComponent<SpriteRenderer>() && !setter.GetComponent<Image>() && !setter.GetComponent<TextMeshPro>() && !setter.GetComponent<TextMeshProUGUI>())
				{
					setter.gameObject.AddComponent<Image>();
				}
			}
		}
	}
}
