using System;
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using Example;
using GameServerStandIn;
using Prosper;
using Prosper.Attributes.Cards;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.OpenCachePanel;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Networking;
using Starborne.Players.Profile;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// Cards crafted and broken down in the card window, a module attached to the capital in the
	/// card selection dialog and removed in the card window, a cache opened in the open-cache
	/// panel and a player's profile asked for, answered by the game-server stand-in and applied by
	/// the client's player and profile handlers, frames run by the engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class InventoryTests
	{
		/// <summary>
		/// The card of the shipped rules: crafted for 20 prestige, broken down for 15.
		/// </summary>
		private static Card LoadCrate()
		{
			return CardHandler.GetCardWithId(101);
		}

		// As CardWindow.RequestCraft sends it.
		private static void Craft(Card card)
		{
			NetworkRelay.SendOperation(OperationCode.CraftCard, new ParameterPair(ParameterCode.CardReference, card.ID));
		}

		[Fact]
		public void ACardCraftedForPrestigeIsBrokenDownForItsPrestige()
		{
			using (var game = new GameServerFixture())
			{
				var card = LoadCrate();
				// The player's prestige, the same on both sides as the join gives it.
				game.World.Prestige = 50;
				Player.Me.Prestige = 50;
				// The game scene's panel manager, image handler and panels.
				var scene = new[] { new GameObject("UI_PanelManager", typeof(UI_PanelManager)), new GameObject("UIImageHandler", typeof(UIImageHandler)), Scenes.ScenePanels().gameObject };
				try
				{
					// As a card's click opens it and its craft and breakdown buttons call it.
					UI_PanelManager.Instance.ToggleViewCardDialog(card);
					game.Frames();
					var window = UnityEngine.Object.FindObjectOfType<CardWindow>();
					window.OnCraftClicked();
					game.Frames();
					var afterCraft = new[] { Player.Me.Prestige, Player.Me.Inventory.GetCardCount(card.ID) };
					window.OnBreakdownToPrestigeClicked();
					game.Frames();

					Assert.Equal("Salvage Crate", window.CardItem.NameLabel.text);
					Assert.Equal(new[] { 30, 1 }, afterCraft);
					Assert.Equal(45, Player.Me.Prestige);
					Assert.Equal(0, Player.Me.Inventory.GetCardCount(card.ID));
					Assert.Equal(45, game.World.Prestige);
					Assert.Equal(0, game.World.Cards.GetCardCount(card.ID));
				}
				finally
				{
					foreach (var root in scene.Reverse())
						UnityEngine.Object.DestroyImmediate(root);
				}
			}
		}

		[Fact]
		public void ACraftShortOfPrestigeIsRefusedAndChangesNothing()
		{
			using (var game = new GameServerFixture())
			{
				var card = LoadCrate();
				game.World.Prestige = 10;
				Player.Me.Prestige = 10;

				Craft(card);
				game.Frames();

				Assert.Equal(10, Player.Me.Prestige);
				Assert.Equal(0, Player.Me.Inventory.GetCardCount(card.ID));
				Assert.Equal(0, game.World.Cards.GetCardCount(card.ID));
			}
		}

		/// <summary>
		/// The module card of the shipped rules and the capital's slot it fits in the shipped
		/// station rules.
		/// </summary>
		private const int RefineryModule = 102;
		private const CardSlotIndex ModuleSlot = CardSlotIndex.StationModule_10001;

		[Fact]
		public void AModuleAttachedToTheCapitalLeavesTheInventoryAndIsDestroyedWhenRemoved()
		{
			using (var game = new GameServerFixture())
			{
				var module = CardHandler.GetCardWithId(RefineryModule);
				game.World.Cards.AddCards(new[] { module });
				Player.Me.Inventory.AddCard(module, 1);
				var scene = new[] { Scenes.Root("UI_Manager", typeof(UI_Manager)), new GameObject("UI_PanelManager", typeof(UI_PanelManager)), new GameObject("UIImageHandler", typeof(UIImageHandler)), Scenes.ScenePanels().gameObject };
				try
				{
					var capital = StationHandler.Instance.GetStation(World.StationId);
					// As a planner module node's add button opens the dialog (its card slots as the
					// prefab has them), a card's click selects it and the assign button sends it.
					var dialog = UI_PanelManager.Instance.Show<SelectCardDialog>();
					dialog.CardsPerPage = 10;
					dialog.CardSlotPrefab = PlaceholderPrefab.Create("CardSelectionSlot", typeof(RectTransform), typeof(CardSelectionSlot));
					dialog.CardSlotPrefab.GetComponent<CardSelectionSlot>().CardItemPrefab = PlaceholderPrefab.Create("CardItem", typeof(RectTransform), typeof(Image), typeof(CardItem));
					dialog.SetupModule(capital, ModuleSlot);
					dialog.List.GetComponentInChildren<CardSelectionSlot>().OnPointerClick();
					dialog.AssignCard();
					game.Frames();
					var attached = capital.Cards.GetCardInSlot(ModuleSlot);
					var afterAttach = new[] { Player.Me.Inventory.GetCardCount(module.ID), game.World.Cards.GetCardCount(module.ID) };

					// As the card window's remove button does once the player confirms.
					var window = UI_PanelManager.Instance.Show<CardWindow>();
					window.Setup(attached, capital.Cards);
					window.RequestRemoveFromSlot();
					game.Frames();

					Assert.Equal(module.ID, attached.CardId);
					Assert.Equal(new[] { 0, 0 }, afterAttach);
					Assert.Null(capital.Cards.GetCardInSlot(ModuleSlot));
					Assert.Null(game.World.StationCardIn(World.StationId, ModuleSlot));
					Assert.Equal(0, Player.Me.Inventory.GetCardCount(module.ID));
				}
				finally
				{
					foreach (var root in scene.Reverse())
						UnityEngine.Object.DestroyImmediate(root);
				}
			}
		}

		[Fact]
		public void ACardForATakenSlotIsRefusedAndStaysInTheInventory()
		{
			using (var game = new GameServerFixture())
			{
				var module = CardHandler.GetCardWithId(RefineryModule);
				game.World.Cards.AddCards(new[] { module, module });
				Player.Me.Inventory.AddCard(module, 2);
				var capital = StationHandler.Instance.GetStation(World.StationId);
				StationHandler.AssignCard(capital, module, (int)ModuleSlot);
				game.Frames();
				var first = capital.Cards.GetCardInSlot(ModuleSlot);
				StationHandler.AssignCard(capital, module, (int)ModuleSlot);
				game.Frames();

				Assert.Same(first, capital.Cards.GetCardInSlot(ModuleSlot));
				Assert.Equal(1, Player.Me.Inventory.GetCardCount(module.ID));
				Assert.Equal(1, game.World.Cards.GetCardCount(module.ID));
			}
		}

		private static Button FadingButton(string name)
		{
			var button = new GameObject(name);
			button.AddComponent<CanvasGroup>();
			return button.AddComponent<Button>();
		}

		[Fact]
		public void ACacheOpenedInItsPanelPutsItsCardsAndPrestigeWithThePlayer()
		{
			using (var game = new GameServerFixture())
			{
				var card = LoadCrate();
				var prestige = Player.Me.Prestige;
				var cache = game.World.ReceiveCache(new RandomCache(CacheType.TradeGoods, CacheRarity.Bronze, new int[0]) { Prestige = 5 }, card.ID, card.ID);
				// The open-cache scene and panel as the scenes hold them.
				var scene = new GameObject("OpenCacheScene").AddComponent<OpenCacheScene>();
				scene.CacheAnimator = scene.gameObject.AddComponent<Animator>();
				scene.Light = scene.gameObject.AddComponent<Light>();
				scene.Camera = scene.gameObject.AddComponent<Camera>();
				scene.SoundBusName = "Cache";
				var panel = new GameObject("OpenCachePanel").AddComponent<OpenCachePanel>();
				panel.OpenButton = FadingButton("Open");
				panel.RevealAllButton = FadingButton("RevealAll");
				panel.ClaimButton = FadingButton("Claim");
				panel.CardContainer = new GameObject("Cards", typeof(RectTransform)).GetComponent<RectTransform>();
				panel.Init();
				var presenter = panel.gameObject.AddComponent<OpenCachePanelPresenter>();
				try
				{
					// As a CacheItem's click sets the panel up and its open button opens the cache.
					presenter.Setup(cache);
					presenter.OpenCache();
					game.Frames();

					Assert.Equal(2, Player.Me.Inventory.GetCardCount(card.ID));
					Assert.Equal(prestige + 5, Player.Me.Prestige);
					Assert.Empty(game.World.Caches);
					Assert.Equal(2, game.World.Cards.GetCardCount(card.ID));
				}
				finally
				{
					UnityEngine.Object.DestroyImmediate(panel.gameObject);
					UnityEngine.Object.DestroyImmediate(scene.gameObject);
				}
			}
		}

		[Fact]
		public void AProfileAskedForComesBackForThatPlayer()
		{
			using (var game = new GameServerFixture())
			{
				// Clearing leaves the profile handler listening on an earlier test's relay; the game
				// keeps one relay, a test makes a new one, so it listens here and is shut down after.
				PlayerProfileHandler.Instance.Shutdown();
				PlayerProfileHandler.Instance.Initialize();
				PlayerProfile updated = null;
				Action<PlayerProfile> record = profile => updated = profile;
				PlayerProfileHandler.ProfileUpdated += record;
				try
				{
					// As the achievement panel asks for it.
					var cached = PlayerProfileManager.GetProfile(World.PlayerId);
					game.Frames();

					Assert.Same(cached, updated);
					Assert.Equal(World.PlayerId, updated.PlayerId);
				}
				finally
				{
					PlayerProfileHandler.ProfileUpdated -= record;
					PlayerProfileHandler.Instance.Shutdown();
				}
			}
		}
	}
}
