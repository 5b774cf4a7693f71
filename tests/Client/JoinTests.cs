using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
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
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServiceStandIn;
using Xunit;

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

		private static int _nextPort = 6900;

		private readonly World _world = new World { ServerId = Guid.NewGuid() };
		private readonly GameServer _gameServer;
		private readonly WebService _webService;
		private readonly GameObject[] _boot;

		private readonly string _apiUrl = ClientConfig.ApiUrl;

		public JoinTests()
		{
			_gameServer = new GameServer(_world, "127.0.0.1:" + Interlocked.Increment(ref _nextPort));
			// The web service on a port of its own too.
			ClientConfig.ApiUrl = "http://127.0.0.1:" + Interlocked.Increment(ref _nextPort);
			_webService = Program.StartServers(_gameServer);
			Scenes.Register();
			_boot = Program.Boot();
		}

		public void Dispose()
		{
			try
			{
				// The boot services go while the scene is there (the state manager clears the
				// handlers, which use the scene); the relay goes last, the scene's panels leave it.
				var relay = NetworkRelay.Instance;
				ClientServices.ClearState();
				GameStateHandler.Instance.Shutdown();
				relay.DisconnectPeer();
				foreach (var root in _boot.Reverse().Where(root => root != relay.gameObject))
					UnityEngine.Object.DestroyImmediate(root);
				foreach (var name in new[] { "Login", "Game" })
				{
					var scene = SceneManager.GetSceneByName(name);
					if (scene.IsValid())
						SceneManager.UnloadSceneAsync(scene);
				}
				EnginePlayer.Frame(0.02f);
				UnityEngine.Object.DestroyImmediate(relay.gameObject);
			}
			finally
			{
				EnginePlayer.SceneBuilders.Remove("Login");
				EnginePlayer.SceneBuilders.Remove("Game");
				_webService.Stop();
				_gameServer.Stop();
				ClientConfig.ApiUrl = _apiUrl;
				var rules = Path.Combine(Application.dataPath, "..", "TempServerData", _world.ServerId.ToString());
				if (Directory.Exists(rules))
					Directory.Delete(rules, true);
			}
		}

		/// <summary>
		/// Runs frames, the user acting in each, until done holds; the web answers come over HTTP.
		/// </summary>
		private static void Play(User user, Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
			{
				EnginePlayer.Frame(0.02f);
				user.Act();
				Thread.Sleep(2);
			}
			Assert.True(done());
		}

		private static void Play(User user)
		{
			Play(user, () => user.Done);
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
			Assert.Empty(_gameServer.Sessions);
			Assert.True(WebCoreService.Instance.IsConnected);
		}

		/// <summary>
		/// An account the web service names a game master sees the Join as Game Master button;
		/// joining with it plays its commander as an admin, joining with Join as a player.
		/// </summary>
		[Fact]
		public void AGameMasterAccountJoinsAsAnAdminThroughItsButton()
		{
			_webService.GameMasters.Add(Email);
			Join();
			var asPlayer = AdminHandler.IsAdmin;
			Play(new User(User.LeaveGame()));

			Play(new User(User.JoinAsGameMaster()));

			Assert.False(asPlayer);
			Assert.True(AdminHandler.IsAdmin);
			Assert.True(_gameServer.Sessions.Last().GameMaster);
		}

		/// <summary>
		/// The inventory button, then the store tab: the stand-in's offers; Pay on one with the
		/// terms ticked leaves its transaction pending and no pack to claim, and the account tab's
		/// pack, viewed and claimed, says there is none available.
		/// </summary>
		[Fact]
		public void AStorePurchaseStaysUnpaidAndTheAccountsPackHasNoneToClaim()
		{
			Join();
			UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().ToggleInventoryPanel();
			var inventory = Shown<InventoryPanel>();
			ClickTab(inventory, inventory.StoreNavigationItem);
			var store = inventory.StoreInventoryPanel.GetComponent<StoreInventoryPanel>();
			Frames(() => store.StoreOfferContainer.childCount == _webService.Offers.Count);
			store.StoreOfferContainer.GetChild(0).GetComponent<StoreOfferItem>().OnClick();
			var confirm = Shown<PayementConfirmationPanel>();
			// The terms' toggle, then the Pay button.
			confirm.Toggle.isOn = true;
			confirm.GetComponent<PayementConfirmationPanelPresenter>().OnToggle();
			confirm.GetComponent<PayementConfirmationPanelPresenter>().OnClick();
			Frames(() => _webService.Transactions.Any());
			WebCoreService.Instance.OnApplicationFocus(true);
			ClickTab(inventory, inventory.GlobalNavigationItem);
			Frames(() => inventory.GlobalInventoryPanel.GetComponentInChildren<CommanderPacksItem>() != null);
			inventory.GlobalInventoryPanel.GetComponentInChildren<CommanderPacksItem>().ViewPack();
			Shown<ViewBundlePanel>().GetComponent<ViewBundlePanelPresenter>().OnPurchaseClicked();

			Assert.Equal(TransactionState.Pending, _webService.Transactions.Single().State);
			Assert.Equal(0, GlobalInventoryHandler.Instance.PacksAvailable);
			Assert.Equal("There are no Commander Packs available.\n\nMore can be obtained through the Black Market.", Shown<GenericDialog>().ContentLabel.text);
		}

		/// <summary>
		/// A click on an inventory tab: its toggle on, and the toggle's listener.
		/// </summary>
		private static void ClickTab(InventoryPanel inventory, PanelNavigationItem tab)
		{
			var toggle = tab.GetComponent<ToggleCustom>();
			toggle.isOn = true;
			inventory.GetComponent<InventoryPanelPresenter>().OnToggleClicked(toggle);
		}

		/// <summary>
		/// Runs frames until done holds.
		/// </summary>
		private static void Frames(Func<bool> done)
		{
			Play(new User(new Func<bool>[0]), done);
		}

		/// <summary>
		/// The panel of the type shown, after the frames that show it.
		/// </summary>
		private static T Shown<T>() where T : AViewElement
		{
			Func<T> shown = () => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(panel => panel.ToggledOn);
			Frames(() => shown() != null);
			return shown();
		}

		/// <summary>
		/// The server drops the client while it plays: it goes to Disconnected, and the
		/// disconnection dialog's reconnect joins and loads again, with the rules it kept.
		/// </summary>
		[Fact]
		public void ADroppedClientReconnectsThroughTheDisconnectionDialogAndPlaysAgain()
		{
			Join();

			_gameServer.DropAll();
			var reconnect = new User(User.Reconnect());
			Play(reconnect, () => GameStateManager.Instance.GameState == GameState.Disconnected);
			Play(reconnect);

			Assert.Equal(GameState.Playing, GameStateManager.Instance.GameState);
			Assert.Single(_gameServer.Sessions);
			Assert.NotNull(EmpireManager.Me.Capital);
		}

		/// <summary>
		/// A commander name taken on the server: the panel shows the refusal and stays, the
		/// account still without a commander.
		/// </summary>
		[Fact]
		public void ATakenCommanderNameShowsTheRefusalAndKeepsTheCreationPanel()
		{
			Play(new User(User.SignUpSignInAndJoin(Email, Password, "Administrator")),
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
			Assert.Empty(_gameServer.Sessions);
		}
	}
}
