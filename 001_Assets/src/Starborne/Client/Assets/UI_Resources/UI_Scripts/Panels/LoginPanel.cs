/*
 * Holds the login form widgets, which LoginPanelPresenter reaches through its View. On Awake it
 * shows the register button only when client config enables registration, and its click opens the
 * main menu's registration panel.
 */
using Assets.Code.Components.Interface;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class LoginPanel : ViewElementFade
    {
        public TMP_InputField UsernameField;
        public TMP_InputField PasswordField;
        public Button LoginButton;
        public Button RegisterButton;

        public NewsPanel NewsPanel;

        protected void Awake()
        {
            base.Awake();

            RegisterButton.gameObject.SetActive(Code.ClientConfig.IsRegistrationEnabled);
        }

        public void OpenRegistrationPanel()
        {
            MainMenu.Instance.OpenRegistrationPanel();
        }
    }
}
