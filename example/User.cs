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
		/// server and joins it; done once the client plays.
		/// </summary>
		public static IEnumerable<Func<bool>> SignUpSignInAndJoin(string email, string password)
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

			foreach (var step in SignInAndJoin(email, password))
			{
				yield return step;
			}
		}

		/// <summary>
		/// Signs in from the login panel, accepts the EULA if asked, picks the first server and
		/// joins it; done once the client plays.
		/// </summary>
		public static IEnumerable<Func<bool>> SignInAndJoin(string email, string password)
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

			foreach (var step in PickServerAndJoin())
			{
				yield return step;
			}
		}

		/// <summary>
		/// From the server list: clicks the first server's row and the Join button.
		/// </summary>
		public static IEnumerable<Func<bool>> PickServerAndJoin()
		{
			yield return () => Shown<ServerListPanel>() && Panel<ServerListPanel>().ServerListContainer.childCount > 0;
			var serverList = Panel<ServerListPanel>();
			var row = serverList.ServerListContainer.GetChild(0).GetComponent<ServerListItem>();
			row.OnPointerUp(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickTime = Time.unscaledTime });
			// The Join button: ServerListPanelPresenter.Connect.
			serverList.GetComponent<ServerListPanelPresenter>().Connect();

			yield return () => GameStateManager.Instance.GameState == GameState.Playing;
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
