// The user's part, played through the client's own code: each step waits until the screen it
// needs is shown, types into the panel's fields and calls what the button's persistent listener
// calls (said at each step), or gives a list row the click the engine's event system would give.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts;
using Prosper.UI.Popup;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// A user at the screen: a run of steps, each waiting for a condition before it acts.
	/// </summary>
	public class User
	{
		private readonly IEnumerator<Func<bool>> _steps;
		private bool _more;

		/// <summary>
		/// Steps yield the condition they wait for before the next action.
		/// </summary>
		public User(IEnumerable<Func<bool>> steps)
		{
			_steps = steps.GetEnumerator();
			_more = _steps.MoveNext();
		}

		public bool Done
		{
			get { return !_more; }
		}

		/// <summary>
		/// Takes the steps whose condition holds; called once a frame.
		/// </summary>
		public void Act()
		{
			while (_more && _steps.Current())
			{
				_more = _steps.MoveNext();
			}
		}

		/// <summary>
		/// Registers an account, signs in with it, accepts the EULA if asked, picks the first
		/// server and joins it, creating the commander named if the server asks for one; done
		/// once the client plays.
		/// </summary>
		public static IEnumerable<Func<bool>> SignUpSignInAndJoin(string email, string password, string commander)
		{
			yield return Shown<LoginPanel>;
			// The Register button: LoginPanel.OpenRegistrationPanel.
			Panel<LoginPanel>().OpenRegistrationPanel();

			yield return Shown<RegistrationPanel>;
			var registration = Panel<RegistrationPanel>();
			registration.UsernameField.text = email;
			registration.PasswordField.text = password;
			registration.ConfirmPasswordField.text = password;
			// The Confirm button: RegistrationPanelPresenter.ConfirmRegister.
			registration.GetComponent<RegistrationPanelPresenter>().ConfirmRegister();

			foreach (var step in SignInAndJoin(email, password, commander))
			{
				yield return step;
			}
		}

		/// <summary>
		/// Signs in from the login panel, accepts the EULA if asked, picks the first server and
		/// joins it, creating the commander named if the server asks for one; done once the
		/// client plays.
		/// </summary>
		public static IEnumerable<Func<bool>> SignInAndJoin(string email, string password, string commander = null)
		{
			yield return Shown<LoginPanel>;
			var login = Panel<LoginPanel>();
			login.UsernameField.text = email;
			login.PasswordField.text = password;
			// The Login button: LoginPanelPresenter.Login.
			login.GetComponent<LoginPanelPresenter>().Login();

			yield return () => Shown<EulaPanel>() || Shown<ServerListPanel>();
			if (Shown<EulaPanel>())
			{
				// The Accept button: EulaPanelPresenter.AcceptEula.
				Panel<EulaPanel>().GetComponent<EulaPanelPresenter>().AcceptEula();
			}

			foreach (var step in PickServerAndJoin(commander))
			{
				yield return step;
			}
		}

		/// <summary>
		/// From the server list: clicks the first server's row and the Join button, and creates
		/// the commander named if the server asks for one.
		/// </summary>
		public static IEnumerable<Func<bool>> PickServerAndJoin(string commander = null)
		{
			yield return () => Shown<ServerListPanel>() && Panel<ServerListPanel>().ServerListContainer.childCount > 0;
			// The Join button: ServerListPanelPresenter.Connect.
			ClickFirstServer().GetComponent<ServerListPanelPresenter>().Connect();

			yield return () => Shown<CreatePlayerPanel>() || GameStateManager.Instance.GameState == GameState.Playing;
			if (Shown<CreatePlayerPanel>())
			{
				foreach (var step in CreateCommander(commander))
				{
					yield return step;
				}
			}

			yield return () => GameStateManager.Instance.GameState == GameState.Playing;
		}

		/// <summary>
		/// On the commander creation panel: types the name, clicks the first start sector the
		/// server offers, picks the second avatar and clicks the Create button.
		/// </summary>
		public static IEnumerable<Func<bool>> CreateCommander(string name)
		{
			var creation = Panel<CreatePlayerPanel>();
			var presenter = creation.GetComponent<CreatePlayerPanelPresenter>();
			creation.DisplayNameField.text = name;
			// The rows: "Random sector", then the server's zones.
			Click(creation.StartingLocationContainer.GetChild(1).GetComponent<IntegerToggle>().Toggle);
			// The avatar's edit button: CreatePlayerPanelPresenter.EditProfilePicture.
			presenter.EditProfilePicture();

			yield return Shown<AvatarSelectionPanel>;
			var avatars = Panel<AvatarSelectionPanel>();
			Click(avatars.DisplayList.GetChild(1).GetComponent<Toggle>());
			// The Assign button: AvatarSelectionPanel.AssignAvatar.
			avatars.AssignAvatar();

			yield return () => !Shown<AvatarSelectionPanel>();
			// The Create button: CreatePlayerPanelPresenter.AddPlayer.
			presenter.AddPlayer();
		}

		/// <summary>
		/// After the server dropped the client: the Reconnect button of the disconnection dialog;
		/// done once the client plays again.
		/// </summary>
		public static IEnumerable<Func<bool>> Reconnect()
		{
			yield return Shown<DisconnectionDialog>;
			// The Reconnect button: DisconnectionDialog.Reconnect.
			Panel<DisconnectionDialog>().Reconnect();

			yield return () => GameStateManager.Instance.GameState == GameState.Playing;
		}

		/// <summary>
		/// Leaves the game for the server list; done once the client is back at the login state.
		/// </summary>
		public static IEnumerable<Func<bool>> LeaveGame()
		{
			// The leave button: UI_ButtonHelper.ExitGame asks to confirm.
			UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().ExitGame();
			yield return Shown<GenericDialog>;
			// The dialog's confirm button: GenericDialog.Confirm.
			Panel<GenericDialog>().Confirm();

			yield return () => GameStateManager.Instance.GameState == GameState.Login && Shown<ServerListPanel>();
		}

		/// <summary>
		/// Logs out from the game server; done once the client is back at the login state with
		/// the server list, still signed in to the web service.
		/// </summary>
		public static IEnumerable<Func<bool>> LogOut()
		{
			// The log-out button: UI_ButtonHelper.Logout asks to confirm.
			UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().Logout();
			yield return Shown<GenericDialog>;
			// The dialog's confirm button: GenericDialog.Confirm.
			Panel<GenericDialog>().Confirm();

			yield return () => GameStateManager.Instance.GameState == GameState.Login && Shown<ServerListPanel>();
		}

		/// <summary>
		/// From the server list: clicks the first server's row and the Join as Game Master button,
		/// shown to a game-master account; done once the client plays.
		/// </summary>
		public static IEnumerable<Func<bool>> JoinAsGameMaster()
		{
			yield return () => Shown<ServerListPanel>() && Panel<ServerListPanel>().ServerListContainer.childCount > 0 && Panel<ServerListPanel>().JoinGameAsGameMasterButton.gameObject.activeSelf;
			// The Join as Game Master button: ServerListPanelPresenter.ConnectAsGameMaster.
			ClickFirstServer().GetComponent<ServerListPanelPresenter>().ConnectAsGameMaster();

			yield return () => GameStateManager.Instance.GameState == GameState.Playing;
		}

		/// <summary>
		/// The click the event system gives the server list's first row; the list shown.
		/// </summary>
		private static ServerListPanel ClickFirstServer()
		{
			var serverList = Panel<ServerListPanel>();
			var row = serverList.ServerListContainer.GetChild(0).GetComponent<ServerListItem>();
			row.OnPointerUp(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickTime = Time.unscaledTime });
			return serverList;
		}

		/// <summary>
		/// The left click the event system gives a toggle.
		/// </summary>
		private static void Click(Toggle toggle)
		{
			toggle.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
		}

		private static T Panel<T>() where T : AViewElement
		{
			return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(panel => panel.ToggledOn);
		}

		private static bool Shown<T>() where T : AViewElement
		{
			return Panel<T>() != null;
		}
	}
}
