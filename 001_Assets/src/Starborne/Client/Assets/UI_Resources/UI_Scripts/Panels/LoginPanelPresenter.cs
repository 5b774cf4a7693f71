/*
 * Drives the login screen by sending the typed credentials to WebCoreService and reacting to the
 * static LoggedIn and EulaInformationReceived events, which are subscribed in Awake and removed in
 * OnDestroy. A successful login leads to a EULA query, either at once or through the callback of
 * an unconfirmed-email notice. The EULA reply opens either the server list or the EULA panel. A
 * failure at either step ends in a text dialog listing the errors from the reply. While the view
 * is toggled on, Update adds Enter to submit and Tab to move focus.
 */
using System.Linq;
using System.Text;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.WebCore.Common.ResponseModels;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class LoginPanelPresenter : Presenter<LoginPanel>
    {
        /// <summary>
        /// When true, Setup skips the remembered username and just focuses the username field.
        /// </summary>
        public bool ForceReLogin;

        /// <summary>
        /// These are PlayerPrefs keys: the first holds the last submitted username, and the second
        /// is only tested for existence.
        /// </summary>
        private const string _prevLoginName = "PreviousAccount";
        private const string _prevPassword = "PreviousPassword";

        private string _submittedUsername;
        private string _submittedPassword;

        protected void Awake()
        {
            WebCoreService.LoggedIn += OnLoggedIn;
            WebCoreService.EulaInformationReceived += OnEulaInformationReceived;
        }

        protected void Update()
        {
            // Keyboard shortcuts are ignored while the view is hidden.
            if (View.ToggledOn == false)
            {
                return;
            }

            // Acting on key-up means one press submits only once.
            if (InputManager.GetKeyUp(KeyCode.KeypadEnter) || InputManager.GetKeyUp(KeyCode.Return))
            {
                Login();
            }

            if (Input.GetKeyDown(KeyCode.Tab))
            {
                var current = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                if (!current)
                {
                    return;
                }

                var uiSelectable = current.GetComponent<Selectable>();
                if (!uiSelectable)
                {
                    return;
                }

                // Focus follows the down-navigation of the selected widget, and when nothing lies
                // below it wraps back to the username field.
                Selectable next = uiSelectable.FindSelectableOnDown();

                if (next != null)
                {
                    var inputfield = next.GetComponent<InputField>();
                    if (inputfield != null)
                    {
                        // The caret goes to the end of the existing text, with nothing selected.
                        inputfield.MoveTextEnd(false);
                    }

                    next.Select();
                }
                else
                {
                    View.UsernameField.Select();
                }
            }
        }

        protected void OnDestroy()
        {
            WebCoreService.LoggedIn -= OnLoggedIn;
            WebCoreService.EulaInformationReceived -= OnEulaInformationReceived;
        }

        public void Setup()
        {
            // A remembered username is restored and the empty password field gets focus, so only
            // the password has to be typed again.
            if (PlayerPrefs.HasKey(_prevLoginName) && ForceReLogin == false)
            {
                Debug.Log(!ForceReLogin ? "Previous login info found" : "Forced re-login");

                View.UsernameField.text = PlayerPrefs.GetString(_prevLoginName);
                View.PasswordField.text = string.Empty;

                View.PasswordField.Select();
            }
            else
            {
                Debug.Log("NOT HasKey(PREV_LOGIN_NAME)");
                View.UsernameField.Select();
            }
        }

        public void Login()
        {
            // The username is stored before the request goes out, whether or not the login later
            // succeeds. If a stored password key exists, DeleteAll erases every preference,
            // including the username just written.
            PlayerPrefs.SetString(_prevLoginName, View.UsernameField.text);
            if (PlayerPrefs.HasKey(_prevPassword))
            {
                PlayerPrefs.DeleteAll();
            }

            PlayerPrefs.Save();

            _submittedUsername = View.UsernameField.text;
            _submittedPassword = View.PasswordField.text;
            // The reply comes later through the LoggedIn event to OnLoggedIn, and the loading
            // dialog covers the wait.
            SingletonMonoBehaviour<WebCoreService>.Instance.Login(_submittedUsername, _submittedPassword);
            LoadingDialogHelper.ShowLoggingIn();
        }

        public void ResetPassword()
        {
            var url = Code.ClientConfig.PasswordResetUrl;
            Application.OpenURL(url);
        }

        private void OnLoggedIn(WebCoreResponse<TokenResponseModel> response)
        {

            if (response.IsSuccess)
            {
                LoadingDialogHelper.Complete();

                // An unconfirmed account still logs in; the notice is given GetEulaInformation as
                // its callback, so the EULA request waits on that dialog.
                if (!response.Content.IsConfirmed)
                {

                    var errorText = UI_LinkController.ReplaceAnchorsAsUrl(string.Format("Your account's email address is unconfirmed. \n\nPlease find the time to click confirmation link that was sent to you during the registration process \n\nAlternately, click <a href=\"{0}\">here</a> to request a new link.", Code.ClientConfig.AccountConfirmationUrl));
                    SingletonMonoBehaviour<UI_PanelManager>.Instance
                        .ToggleGenericInfo()
                        .Setup(errorText,
                            SingletonMonoBehaviour<WebCoreService>.Instance.GetEulaInformation);
                }
                else
                {
                    SingletonMonoBehaviour<WebCoreService>.Instance.GetEulaInformation();
                }
            }
            else
            {
                var builder = new StringBuilder();

                // A "not_confirmed" error replaces the raw list with guidance text; any other
                // errors are listed one per line.
                if (response.Errors.Any(x => x == "not_confirmed"))
                {
                    builder.AppendLine("Account has not yet been confirmed\n\n");
                    builder.AppendLine("To confirm, either click the confirmation link you received in your email or request a password reset by clicking on 'Forgot credentials?'");
                }
                else
                {
                    foreach (var error in response.Errors)
                    {
                        builder.AppendLine(error);
                    }
                }

                // The loading dialog is told of the failure before the error dialog opens.
                LoadingDialogHelper.Fail();
                SingletonMonoBehaviour<UI_PanelManager>.Instance
                    .Show<GenericInfo>()
                    .Setup(builder.ToString(), null);
            }

        }

        private void OnEulaInformationReceived(WebCoreResponse<EulaInformationResponseModel> response)
        {
            // The loading dialog receives every EULA reply, successful or not, before any panel
            // changes.
            LoadingDialogHelper.OnEulaInformationReceived(response);

            if (response.IsSuccess)
            {
                var model = response.Content;
                if (response.Content.HasAccepted)
                {
                    // An accepted EULA goes straight to server selection; otherwise the EULA panel
                    // gets the EULA's id and text.
                    SingletonMonoBehaviour<UI_PanelManager>.Instance.ShowServerListPanel();
                }
                else
                {
                    SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleEulaPanel(model.EulaId, model.EulaContent);
                }
            }
            else
            {
                var builder = new StringBuilder();
                builder.AppendLine("Failed to retrieve EULA information");
                foreach (var error in response.Errors)
                {
                    // Errors are appended with no separators after the heading line.
                    builder.Append(error);
                }

                SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericInfo().Setup(builder.ToString());
            }
        }


    }
}
