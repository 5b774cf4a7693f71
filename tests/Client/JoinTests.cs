using System;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel;
using Example;
using GameServerStandIn;
using Prosper;
using Starborne.Commons.Board;
using Prosper.Board;
using Prosper.ClientModel;
using Prosper.UI.Popup;
using Starborne.Client.Assets.Code;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.GlobalInventoryPanel;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.WebCore.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServiceStandIn;
using Xunit;
using static Tests.Client.ProgramFixture;

namespace Tests.Client
{
	/// <summary>
	/// The client from its start as the start program runs it (boot scene, scenes, stand-in
	/// servers), the user's part played through the panels' own methods: sign-up, sign-in, EULA,
	/// server pick, commander creation, join and load, leave, a dropped connection, a taken
	/// commander name and a refused entry.
	/// </summary>
	[Collection("Engine")]
	public class JoinTests : IDisposable
	{
		private const string Email = "vega@example.com";
		private const string Password = "secret-1";
		private const string Commander = "Vega";

		private readonly World _world = new World { ServerId = Guid.NewGuid() };
		private readonly ProgramFixture _program;

		public JoinTests()
		{
			_program = new ProgramFixture(_world);
		}

		public void Dispose()
		{
			_program.Dispose();
		}

		private void Join()
		{
			Play(new User(User.SignUpSignInAndJoin(Email, Password, Commander)));
		}

		/// <summary>
		/// The new account has no commander on the server: the creation panel sends the name, the
		/// start sector and the avatar picked, and the join goes on.
		/// </summary>
		[Fact]
		public void TheUserSignsUpSignsInCreatesACommanderAndPlaysWithTheServersRulesAndTheMap()
		{
			Join();

			Assert.Equal(GameState.Playing, GameStateManager.Instance.GameState);
			Assert.Equal("Game", SceneManager.GetActiveScene().name);
			Assert.Equal(Commander, PlayerManager.Me.Name);
			// The first zone's row and the second avatar.
			Assert.Equal(0, _world.ZoneId);
			Assert.Equal("avatar_02", _world.AvatarImageId);
			Assert.NotNull(EmpireManager.Me.Capital);
			Assert.NotNull(BoardManager.GetMap());
			// The rules header came from the server and each file was fetched from it.
			Assert.True(JsonFileHandler.Instance.IsUpToDate());
			Assert.Equal(_world.RulesHeader().Files.Keys.OrderBy(k => k), JsonFileHandler.Instance.GetFiles().Select(f => f.FileType).OrderBy(k => k));
			Assert.Equal("Star", CellContentProperties.GetTypeById(409).Name);
		}

		[Fact]
		public void LeavingTheGameGoesBackToTheServerListSignedIn()
		{
			Join();

			Play(new User(User.LeaveGame()));

			Assert.Equal("Login", SceneManager.GetActiveScene().name);
			Assert.Equal(GameState.Login, GameStateManager.Instance.GameState);
		}

		/// <summary>
		/// Logging out from the game server goes back to the login scene: the server list, since
		/// the account is still signed in to the web service.
		/// </summary>
		[Fact]
		public void LoggingOutFromTheServerShowsTheServerListSignedIn()
		{
			Join();

			Play(new User(User.LogOut()));

			Assert.Equal("Login", SceneManager.GetActiveScene().name);
			Assert.Empty(_program.GameServer.Sessions);
			Assert.True(WebCoreService.Instance.IsConnected);
		}

		/// <summary>
		/// A sign-in the web service refuses: the login panel shows its reason and the client
		/// stays signed out.
		/// </summary>
		[Fact]
		public void ARefusedSignInShowsTheServicesReason()
		{
			Play(new User(User.SignInAndJoin(Email, Password, Commander)),
				() => UnityEngine.Object.FindObjectsOfType<GenericInfo>().Any(info => info.ToggledOn && info.ContentLabel.text.Contains("The user name or password is incorrect.")));

			Assert.False(WebCoreService.Instance.IsConnected);
			Assert.Equal(GameState.Login, GameStateManager.Instance.GameState);
		}

		/// <summary>
		/// An account the web service names a game master sees the Join as Game Master button;
		/// joining with it plays its commander as an admin, joining with Join as a player.
		/// </summary>
		[Fact]
		public void AGameMasterAccountJoinsAsAnAdminThroughItsButton()
		{
			_program.WebService.GameMasters.Add(Email);
			Join();
			var asPlayer = AdminHandler.IsAdmin;
			Play(new User(User.LeaveGame()));

			Play(new User(User.JoinAsGameMaster()));

			Assert.False(asPlayer);
			Assert.True(AdminHandler.IsAdmin);
			Assert.True(_program.GameServer.Sessions.Last().GameMaster);
		}

		/// <summary>
		/// The inventory button, then the store tab: the stand-in's offers; Pay on one with the
		/// terms ticked leaves its transaction pending and no pack to claim, Pay on the next with
		/// the terms not ticked sends nothing, and the account tab's pack, viewed and claimed,
		/// says there is none available.
		/// </summary>
		[Fact]
		public void AStorePurchaseStaysUnpaidAndTheAccountsPackHasNoneToClaim()
		{
			Join();
			UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().ToggleInventoryPanel();
			var inventory = Shown<InventoryPanel>();
			ClickTab(inventory, inventory.StoreNavigationItem);
			var store = inventory.StoreInventoryPanel.GetComponent<StoreInventoryPanel>();
			Frames(() => store.StoreOfferContainer.childCount == _program.WebService.Offers.Count);
			Pay(store.StoreOfferContainer.GetChild(0).GetComponent<StoreOfferItem>(), true);
			Frames(() => _program.WebService.Transactions.Any());
			Pay(store.StoreOfferContainer.GetChild(1).GetComponent<StoreOfferItem>(), false);
			WebCoreService.Instance.OnApplicationFocus(true);
			ClickTab(inventory, inventory.GlobalNavigationItem);
			Frames(() => inventory.GlobalInventoryPanel.GetComponentInChildren<CommanderPacksItem>() != null);
			inventory.GlobalInventoryPanel.GetComponentInChildren<CommanderPacksItem>().ViewPack();
			Shown<ViewBundlePanel>().GetComponent<ViewBundlePanelPresenter>().OnPurchaseClicked();

			Assert.Equal(TransactionState.Pending, _program.WebService.Transactions.Single().State);
			Assert.Equal(0, GlobalInventoryHandler.Instance.PacksAvailable);
			Assert.Equal("There are no Commander Packs available.\n\nMore can be obtained through the Black Market.", Shown<GenericDialog>().ContentLabel.text);
		}

		/// <summary>
		/// A click on a store offer, the terms' tick box clicked or not, the Pay button, and the
		/// confirmation dismissed.
		/// </summary>
		private static void Pay(StoreOfferItem offer, bool acceptTerms)
		{
			offer.OnClick();
			var confirm = Shown<PayementConfirmationPanel>();
			var presenter = confirm.GetComponent<PayementConfirmationPanelPresenter>();
			if (acceptTerms)
			{
				confirm.Toggle.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
			}
			presenter.OnToggle();
			presenter.OnClick();
			UI_PanelManager.Instance.Dismiss(confirm.gameObject);
		}

		/// <summary>
		/// The server drops the client while it plays: it goes to Disconnected, and the
		/// disconnection dialog's reconnect joins and loads again, with the rules it kept.
		/// </summary>
		[Fact]
		public void ADroppedClientReconnectsThroughTheDisconnectionDialogAndPlaysAgain()
		{
			Join();

			_program.GameServer.DropAll();
			var reconnect = new User(User.Reconnect());
			Play(reconnect, () => GameStateManager.Instance.GameState == GameState.Disconnected);
			Play(reconnect);

			Assert.Equal(GameState.Playing, GameStateManager.Instance.GameState);
			Assert.Single(_program.GameServer.Sessions);
			Assert.NotNull(EmpireManager.Me.Capital);
		}

		/// <summary>
		/// A commander name taken on the server: the panel shows the refusal and stays, the
		/// account still without a commander.
		/// </summary>
		[Fact]
		public void ATakenCommanderNameShowsTheRefusalAndKeepsTheCreationPanel()
		{
			_world.AddCommander("Deneb");

			Play(new User(User.SignUpSignInAndJoin(Email, Password, "Deneb")),
				() => UnityEngine.Object.FindObjectsOfType<GenericInfo>().Any(info => info.ToggledOn && info.ContentLabel.text == "Display name is taken, please choose a different name."));

			Assert.False(_world.HasPlayer);
			Assert.Equal(GameState.Login, GameStateManager.Instance.GameState);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<CreatePlayerPanel>(), panel => panel.ToggledOn);
		}

		/// <summary>
		/// A server that refuses entry: the client shows the server's reason, leaves the server
		/// and stays at the login state.
		/// </summary>
		[Fact]
		public void ARefusedEntryShowsTheServersReasonAndStaysAtLogin()
		{
			_world.Closed = true;

			Play(new User(User.SignUpSignInAndJoin(Email, Password, Commander)),
				() => UnityEngine.Object.FindObjectsOfType<GenericInfo>().Any(info => info.ToggledOn && info.ContentLabel.text == "The server is down for maintenance."));

			Assert.Equal(GameState.Login, GameStateManager.Instance.GameState);
			Assert.Empty(_program.GameServer.Sessions);
		}
	}
}
