using System;
using System.IO;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.CachePanel;
using Assets.UI_Resources.UI_Scripts.Tutorial;
using Example;
using GameServerStandIn;
using Prosper;
using Prosper.UI;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.AchievementReward;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.GlobalResources;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.OpenCachePanel;
using Starborne.Client.Handlers;
using Starborne.Commons.Entities.Caches;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Tests.Client.ProgramFixture;

namespace Tests.Client
{
	/// <summary>
	/// The inventory, achievements, top bar and tutorial as the start program runs them, the
	/// user's clicks calling what the buttons' listeners call.
	/// </summary>
	[Collection("Engine")]
	public class InventoryTests
	{
		/// <summary>
		/// The module card of the shipped rules.
		/// </summary>
		private const int RefineryModule = 102;

		/// <summary>
		/// The program played to Playing by a new account whose commander the world then has, on
		/// rules that define one achievement (the shipped rules with it added): its reward holds
		/// resources, prestige, two crates and ships.
		/// </summary>
		private static ProgramFixture Playing(World world)
		{
			world.ServerId = Guid.NewGuid();
			world.RulesFolder = Path.Combine(Path.GetTempPath(), "rules-" + world.ServerId);
			Directory.CreateDirectory(world.RulesFolder);
			foreach (var shipped in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "Rules"), "*.json"))
				File.Copy(shipped, Path.Combine(world.RulesFolder, Path.GetFileName(shipped)));
			File.WriteAllText(Path.Combine(world.RulesFolder, "ACHIEVEMENT_DEFINITIONS.json"), @"[
	{ ""Id"": 1, ""Name"": ""First Light"", ""Description"": ""Found a capital."", ""Category"": ""General"",
	  ""Reward"": { ""Cards"": [101, 101], ""Ships"": { ""LightAssault"": 5 }, ""Prestige"": 25, ""Resources"": { ""Metals"": 300 } },
	  ""Triggers"": [], ""Requirements"": [] }
]");
			try
			{
				return Joined(world, "nova@example.com", "secret-7", "Nova");
			}
			finally
			{
				Directory.Delete(world.RulesFolder, true);
			}
		}

		private static UI_ButtonHelper Buttons
		{
			get { return UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>(); }
		}

		/// <summary>
		/// The achievements button lists the completed achievement unclaimed; its Claim button pays
		/// the reward once (a second claim pays nothing), and the top bar's warning goes off.
		/// </summary>
		[Fact]
		public void AClaimedAchievementPaysItsResourcesPrestigeCardsAndShipsOnce()
		{
			var world = new World();
			using (Playing(world))
			{
				var capital = StationHandler.Instance.GetStation(World.StationId);
				var metal = capital.ResourceHandler.ResourcesLastUpdated[ResourceType.Metal];
				// The achievements button; the server completes the achievement while the panel is open.
				Buttons.ToggleAchievementPanel();
				world.CompleteAchievement(World.PlayerId, 1);
				Frames(() => AchievementWarning.Instance.Icon.enabled);

				// The item's Claim button, twice.
				var item = Shown<AchievementPanel>().UnclaimedContainer.GetComponentsInChildren<AchievementItem>().Single();
				item.ClaimReward();
				Frames(() => capital.Garrison.GetUnit(UnitType.LightAssault) != null);
				item.ClaimReward();
				Frames(() => !AchievementWarning.Instance.Icon.enabled);

				Assert.Equal(metal + 300, capital.ResourceHandler.ResourcesLastUpdated[ResourceType.Metal]);
				Assert.Equal(25, Player.Me.Prestige);
				Assert.Equal(2, Player.Me.Inventory.GetCardCount(101));
				Assert.Equal(5, capital.Garrison.GetUnit(UnitType.LightAssault).Count);
				Assert.False(item.ClaimRewardButton.gameObject.activeSelf);
				Assert.Equal(new[] { 25, 2, 5 }, new[] { world.Prestige, world.Cards.GetCardCount(101), world.DockedAt(World.StationId, UnitType.LightAssault) });
			}
		}

		/// <summary>
		/// A cache the server gave is listed in the inventory's caches tab; its row opens the
		/// open-cache panel, whose Open, Reveal all and Claim buttons put its cards and prestige
		/// with the player, and the tab lists it no more.
		/// </summary>
		[Fact]
		public void ACacheOpenedFromTheInventoryPutsItsCardsAndPrestigeWithThePlayer()
		{
			var world = new World();
			using (Playing(world))
			{
				world.ReceiveCache(new RandomCache(CacheType.TradeGoods, CacheRarity.Bronze, new int[0]) { Prestige = 5 }, 101, 101);
				Buttons.ToggleInventoryPanel();
				var inventory = Shown<InventoryPanel>();
				var caches = inventory.CacheInventoryPanel.GetComponent<CacheInventoryPanel>();
				ClickTab(inventory, inventory.CacheNavigationItem);
				Frames(() => caches.SlotContainer.GetComponentsInChildren<CacheItem>().Length == 1);

				// The row's click, then the panel's Open, Reveal all and Claim buttons.
				caches.SlotContainer.GetComponentInChildren<CacheItem>().OnClick();
				var open = UnityEngine.Object.FindObjectsOfType<OpenCachePanelPresenter>().Single(panel => panel.View.ToggledOn);
				open.OpenCache();
				Frames(() => open.View.RevealAllButton.gameObject.activeSelf && open.View.RevealAllButton.interactable);
				open.RevealAll();
				var revealed = open.View.CardContainer.GetComponentsInChildren<CardItem>().Select(card => card.Card.ID).ToArray();
				open.ClaimCache();
				Frames(() => !open.View.ToggledOn && caches.SlotContainer.GetComponentsInChildren<CacheItem>().Length == 0);

				Assert.Equal(new[] { 101, 101 }, revealed);
				Assert.Equal(2, Player.Me.Inventory.GetCardCount(101));
				Assert.Equal(5, Player.Me.Prestige);
				Assert.Empty(world.Caches);
			}
		}

		/// <summary>
		/// The commodities tab, left for the cards tab after it listed a crate newer than its last
		/// view, saves the view's time in the player's preferences; the next join, from the server
		/// list after leaving the game, brings them back.
		/// </summary>
		[Fact]
		public void TheCommoditiesTabsLastViewComesBackWithTheNextJoin()
		{
			var world = new World();
			world.Cards.AddCard(101);
			using (Playing(world))
			{
				Buttons.ToggleInventoryPanel();
				var inventory = Shown<InventoryPanel>();
				ClickTab(inventory, inventory.CommodityNavigationItem);
				ClickTab(inventory, inventory.CardsNavigationItem);
				var saved = StarbornePrefs.GetLong("commoditiesLastView");

				Play(new User(User.LeaveGame()));
				Play(new User(User.PickServerAndJoin()));

				Assert.NotEqual(0, saved);
				Assert.Equal(saved, StarbornePrefs.GetLong("commoditiesLastView"));
			}
		}

		/// <summary>
		/// The inventory's commodities tab, and the card window its one row opens.
		/// </summary>
		private static CardWindow OpenTheCommodity()
		{
			Buttons.ToggleInventoryPanel();
			var inventory = Shown<InventoryPanel>();
			ClickTab(inventory, inventory.CommodityNavigationItem);
			inventory.CommodityInventoryPanel.GetComponentsInChildren<CardItem>().Single().OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
			return Shown<CardWindow>();
		}

		/// <summary>
		/// A crate's row in the commodities tab opens the card window, whose craft and break-down
		/// buttons craft one for its prestige and break one down for its prestige.
		/// </summary>
		[Fact]
		public void ACardCraftedInItsWindowIsBrokenDownForItsPrestige()
		{
			var world = new World();
			world.Prestige = 50;
			world.Cards.AddCard(101);
			using (Playing(world))
			{
				var window = OpenTheCommodity();
				window.OnCraftClicked();
				Frames(() => Player.Me.Prestige == 30);
				var afterCraft = Player.Me.Inventory.GetCardCount(101);
				window.OnBreakdownToPrestigeClicked();
				Frames(() => Player.Me.Prestige == 45);

				Assert.Equal("Salvage Crate", window.CardItem.NameLabel.text);
				Assert.Equal(2, afterCraft);
				Assert.Equal(1, Player.Me.Inventory.GetCardCount(101));
				Assert.Equal(new[] { 45, 1 }, new[] { world.Prestige, world.Cards.GetCardCount(101) });
			}
		}

		/// <summary>
		/// Short of the crate's 20 prestige, its card window offers no Craft.
		/// </summary>
		[Fact]
		public void ACardWindowShortOfPrestigeOffersNoCraft()
		{
			var world = new World();
			world.Prestige = 10;
			world.Cards.AddCard(101);
			using (Playing(world))
			{
				Assert.False(OpenTheCommodity().CraftButton.interactable);
			}
		}

		/// <summary>
		/// The construction button's planner: the capital's module slot takes a module from the
		/// card selection dialog, and its remove button (once the player says yes) destroys it.
		/// </summary>
		[Fact]
		public void AModuleAttachedInThePlannerLeavesTheInventoryAndIsDestroyedWhenRemoved()
		{
			var world = new World();
			world.Cards.AddCard(RefineryModule);
			using (Playing(world))
			{
				var capital = StationHandler.Instance.GetStation(World.StationId);
				CellSelectionHandler.Instance.SelectStation(0);
				Buttons.ToggleConstructionPanel();
				// The frames in which the planner lays its nodes out and shows the station.
				Frames(10);
				var node = UnityEngine.Object.FindObjectsOfType<PlannerModuleNode>().First(n => n.gameObject.activeInHierarchy && n.StationModuleSlot != null);
				node.AddModuleCardButton.onClick.Invoke();
				var dialog = Shown<SelectCardDialog>();
				dialog.List.GetComponentInChildren<CardSelectionSlot>().OnPointerClick();
				dialog.AssignCard();
				var slot = node.StationModuleSlot.Index;
				Frames(() => capital.Cards.GetCardInSlot(slot) != null);
				var afterAttach = new[] { Player.Me.Inventory.GetCardCount(RefineryModule), world.Cards.GetCardCount(RefineryModule) };
				Frames(() => node.RemoveModuleCardButton.gameObject.activeSelf);
				node.RemoveModuleCardButton.onClick.Invoke();
				Shown<GenericDialog>().Confirm();
				Frames(() => capital.Cards.GetCardInSlot(slot) == null);

				Assert.Equal(new[] { 0, 0 }, afterAttach);
				Assert.Null(world.StationCardIn(World.StationId, slot));
				Assert.Equal(0, Player.Me.Inventory.GetCardCount(RefineryModule));
			}
		}

		/// <summary>
		/// The join brings the player's cards and prestige; the avatar button's panel assigns
		/// another avatar on offer, which the top bar's summary shows; the top bar shows the
		/// prestige and counts the newbie protection down, and the empire's XP yield is its
		/// stations' influence.
		/// </summary>
		[Fact]
		public void TheTopBarShowsTheJoinsPrestigeAndAnAvatarAssignedInItsPanel()
		{
			var world = new World();
			world.Prestige = 40;
			world.Cards.AddCard(101);
			using (Playing(world))
			{
				var before = Player.Me.AvatarImageId;
				Buttons.ToggleAvatarSelectionPanel();
				var avatars = Shown<AvatarSelectionPanel>();
				var other = avatars.DisplayList.GetComponentsInChildren<Toggle>().First(row => row.name != before);
				other.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
				avatars.AssignAvatar();
				Frames(() => Player.Me.AvatarImageId == other.name);
				EnginePlayer.Frame(0.02f);

				var summary = UnityEngine.Object.FindObjectOfType<PlayerSummaryPanel>();
				Assert.Equal(other.name, world.AvatarImageId);
				Assert.Contains("Nova", summary.PlayerNameLabel.text);
				Assert.Equal("40", UnityEngine.Object.FindObjectOfType<GlobalResourcePanel>().PrestigeLabel.text);
				Assert.Equal(1, Player.Me.Inventory.GetCardCount(101));
				var protection = UnityEngine.Object.FindObjectOfType<NewbieProtectionPanel>();
				Assert.True(protection.ToggledOn);
				Assert.StartsWith("6.23:", protection.CountDownLabel.text);
				// The empire's experience grows by its stations' influence from the join on.
				Assert.NotEqual(0, Player.Me.Empire.LevelGenerator.Yield);
				Assert.Equal(Player.Me.Empire.Stations.Sum(station => station.XpYield), Player.Me.Empire.LevelGenerator.Yield);
			}
		}

		/// <summary>
		/// Next on the last avatar of a page that the avatars do not fill keeps that avatar
		/// selected.
		/// </summary>
		[Fact]
		public void NextOnTheLastAvatarOfAShortPageKeepsItSelected()
		{
			using (Playing(new World()))
			{
				Buttons.ToggleAvatarSelectionPanel();
				var avatars = Shown<AvatarSelectionPanel>();
				var last = avatars.DisplayList.GetComponentsInChildren<Toggle>().Last();
				last.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
				avatars.Next();

				Assert.True(last.isOn);
			}
		}

		/// <summary>
		/// The tutorial's sequence, started once the help panel opened by itself on the first
		/// login, points at the help panel's buttons one after the other; clicking each goes on,
		/// and the last finishes it and gives the interface back.
		/// </summary>
		[Fact]
		public void TheTutorialWalksItsStepsAsTheirButtonsAreClicked()
		{
			using (Playing(new World()))
			{
				var tutorial = TutorialManager.Instance;
				var billboard = UI_Manager.Instance.HoverBillboard;
				var help = Shown<HelpPanel>();
				tutorial.Init(tutorial.TutorialSequences.Single().Name);
				EnginePlayer.Frame(0.02f);
				var first = billboard.ContentLabel.text;
				help.NextButton.onClick.Invoke();
				EnginePlayer.Frame(0.02f);
				var second = billboard.ContentLabel.text;
				var locked = UI_Manager.Instance.PreventBoardInteractions;
				help.PreviousButton.onClick.Invoke();
				EnginePlayer.Frame(0.02f);

				Assert.Equal(new[] { "The next chapter of the help.", "And back to the one before." }, new[] { first, second });
				Assert.True(locked);
				Assert.False(UI_Manager.Instance.PreventBoardInteractions);
			}
		}
	}
}
