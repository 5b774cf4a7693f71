// The inventory, achievements, top bar and tutorial part of the game scene: what the scene file
// and the panel prefabs would hold for them, blank but for the components and numbers the panels'
// code reads (no art). The tutorial's one sequence is data made here, in its plainest form: two
// steps over the help panel's buttons.
using System;
using Assets.Code.Components.Renderers.CellColor;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Filters;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CachePanel;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CardsPanel;
using Assets.UI_Resources.UI_Scripts.Tutorial;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Controls.Cards;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.AchievementReward;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.GlobalResources;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.OpenCachePanel;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The top bar's panels, on from the scene's load on the side layer: the player summary,
		/// the global resources and the newbie-protection countdown.
		/// </summary>
		private static readonly Type[] TopBar = { typeof(PlayerSummaryPanel), typeof(GlobalResourcePanel), typeof(NewbieProtectionPanel) };

		/// <summary>
		/// Slots on a page of the card, commodity and cache inventories.
		/// </summary>
		private const int SlotsPerPage = 8;

		private static GameObject _cardItemPrefab;

		/// <summary>
		/// The game scene's achievement warning, the open-cache scene behind the open-cache panel,
		/// the tutorial's painter and its manager with one sequence, and the tutorial layer's mask.
		/// </summary>
		private static void InventoryScene()
		{
			Root("AchievementWarning", typeof(AchievementWarning));
			Root("OpenCacheScene", typeof(OpenCacheScene)).GetComponent<OpenCacheScene>().SoundBusName = "Cache";
			var painter = Root("TutorialPainter", typeof(TutorialPainter)).GetComponent<TutorialPainter>();
			painter.CellPainter.gameObject.AddComponent<MeshRenderer>();
			var tutorial = ScriptableObject.CreateInstance<TutorialSequence>();
			tutorial.Name = "Help";
			tutorial.Steps.Add(TutorialStep("HelpNext", "The next chapter of the help.", new Vector2(0.5f, 0.2f)));
			tutorial.Steps.Add(TutorialStep("HelpPrevious", "And back to the one before.", new Vector2(-0.5f, 0.2f)));
			Root("TutorialManager", typeof(TutorialManager)).GetComponent<TutorialManager>().TutorialSequences = new[] { tutorial };
			UI_PanelManager.Instance.GetSortingLayerTransform(UI_Manager.SortingLayers.Tutorial).gameObject.AddComponent<CanvasGroup>();
		}

		private static TutorialStepConfig TutorialStep(string trigger, string description, Vector2 position)
		{
			var step = ScriptableObject.CreateInstance<TutorialStepConfig>();
			step.StepTriggerName = trigger;
			step.Description = description;
			step.Position = position;
			return step;
		}

		/// <summary>
		/// The inventory area's prefabs: the achievement panel's category and achievement rows
		/// (an achievement unfolds through its LayoutElement and its extra content's fade), the
		/// inventory's filter panels and its filter toggles on their own toggle, the inventory
		/// pages' slots and card rows, the open-cache panel's fading buttons and flippable card,
		/// and the help panel's buttons as tutorial step triggers.
		/// </summary>
		private static void FurnishInventory(GameObject prefab)
		{
			var achievements = prefab.GetComponent<AchievementPanel>();
			if (achievements)
			{
				achievements.CategoryPrefab = PlaceholderPrefab.Create("AchievementCategoryItem", typeof(RectTransform), typeof(AchievementCategoryItem));
				achievements.AchievementPrefab = PlaceholderPrefab.Create("AchievementItem", typeof(RectTransform), typeof(LayoutElement), typeof(AchievementItem));
				achievements.AchievementPrefab.GetComponent<AchievementItem>().ExtraContent.AddComponent<CanvasGroup>();
			}
			var inventory = prefab.GetComponent<InventoryPanel>();
			if (inventory)
			{
				inventory.CardFiltersPrefab = PlaceholderPrefab.Create("CardFilters", typeof(RectTransform), typeof(CardInventoryFilters));
				inventory.CommodityFiltersPrefab = PlaceholderPrefab.Create("CommodityFilters", typeof(RectTransform), typeof(CommodityInventoryFilters));
				inventory.CacheFiltersPrefab = PlaceholderPrefab.Create("CacheFilters", typeof(RectTransform), typeof(CacheInventoryFilters));
			}
			foreach (var filters in prefab.GetComponentsInChildren<FilterControl>(true))
			{
				filters.IntegerTogglePrefab = IntegerToggleRow("IntegerToggle");
			}
			foreach (var cards in prefab.GetComponentsInChildren<CardInventoryPanel>(true))
			{
				cards.SlotsPerPage = SlotsPerPage;
				cards.CardSlotPrefab = PlaceholderPrefab.Create("InventorySlot", typeof(RectTransform), typeof(InventorySlot)).GetComponent<InventorySlot>();
				cards.CardItemPrefab = CardItemPrefab().GetComponent<CardItem>();
			}
			foreach (var caches in prefab.GetComponentsInChildren<CacheInventoryPanel>(true))
			{
				caches.SlotsPerPage = SlotsPerPage;
			}
			var openCache = prefab.GetComponent<OpenCachePanel>();
			if (openCache)
			{
				foreach (var button in new[] { openCache.OpenButton, openCache.RevealAllButton, openCache.ClaimButton })
				{
					button.gameObject.AddComponent<CanvasGroup>();
				}
				openCache.FlippableCardPrefab = PlaceholderPrefab.Create("CardItemFlippable", typeof(RectTransform), typeof(CardItemFlippable));
				var flippable = openCache.FlippableCardPrefab.GetComponent<CardItemFlippable>();
				flippable.CardFaceContainer.gameObject.AddComponent<CanvasGroup>();
				flippable.CardBackContainer.gameObject.AddComponent<CanvasGroup>();
				flippable.CardColorImages = new Image[0];
				flippable.CardItemPrefab = CardItemPrefab();
			}
			var help = prefab.GetComponent<HelpPanel>();
			if (help)
			{
				help.NextButton.gameObject.AddComponent<TutorialStepTrigger>().Name = "HelpNext";
				help.PreviousButton.gameObject.AddComponent<TutorialStepTrigger>().Name = "HelpPrevious";
			}
		}

		/// <summary>
		/// A card row: a card's name, text, type and artwork, on its image (a card selection slot
		/// turns its raycasts off).
		/// </summary>
		private static GameObject CardItemPrefab()
		{
			return _cardItemPrefab ?? (_cardItemPrefab = PlaceholderPrefab.Create("CardItem", typeof(RectTransform), typeof(Image), typeof(CardItem)));
		}

		/// <summary>
		/// A row that a prefab field names by no component: an IntegerToggle on its own toggle.
		/// </summary>
		private static GameObject IntegerToggleRow(string name)
		{
			var row = PlaceholderPrefab.Create(name, typeof(RectTransform), typeof(ToggleCustom), typeof(IntegerToggle));
			row.GetComponent<IntegerToggle>().Toggle = row.GetComponent<ToggleCustom>();
			return row;
		}
	}
}
