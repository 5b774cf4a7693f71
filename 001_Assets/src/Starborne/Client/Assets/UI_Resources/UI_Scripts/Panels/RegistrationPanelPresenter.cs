/*
 * Drives the registration form. On enable it clears the fields, focuses the username field and
 * listens for WebCoreService.PlayerRegistered. ConfirmRegister compares the two passwords locally
 * and sends a register request only when they match, showing a loading dialog. The response
 * handler then closes the dialog and either returns to the login panel or shows the errors. While
 * the panel is toggled on, Enter submits and Tab cycles focus.
 */
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Starborne.WebCore.Common.ResponseModels;
using TeamUtility.IO;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class RegistrationPanelPresenter : Presenter<RegistrationPanel>
    {
        private string _email;
        private string _password;

        /// <summary>
        /// Each enable clears all three fields and subscribes to PlayerRegistered; the subscription
        /// must be in place before ConfirmRegister sends a request, or the response will not reach
        /// this presenter.
        /// </summary>
        public void OnEnable()
        {
            View.UsernameField.text = string.Empty;
            View.PasswordField.text = string.Empty;
            View.ConfirmPasswordField.text = string.Empty;

            View.UsernameField.Select();

            View.ConfirmButton.interactable = true;

            WebCoreService.PlayerRegistered += OnPlayerRegistered;
        }

        public void OnDisable()
        {
            // Once unsubscribed, a response that arrives while the panel is disabled is not
            // handled here.
            WebCoreService.PlayerRegistered -= OnPlayerRegistered;
        }

        public void Setup()
        {

        }

        public void ConfirmRegister()
        {
            // The username field's text is what is sent as the email.
            _email = View.UsernameField.text;
            _password = View.PasswordField.text;
            string confirmPassword = View.ConfirmPasswordField.text;

            // A mismatch is caught locally: the loading dialog is failed, a message is shown, and
            // no request is sent.
            if (confirmPassword != _password)
            {
                LoadingDialogHelper.Fail(string.Empty);

                UI_PanelManager.Instance.Show<GenericInfo>().Setup("Passwords do not match");

                return;
            }

            // The outcome of this request is reported through PlayerRegistered and handled by
            // OnPlayerRegistered.
            WebCoreService.Instance.Register(_email, _password, confirmPassword);

            LoadingDialogHelper.ShowCreatingPlayer();
        }

        /// <summary>
        /// A registered account goes back to the login panel to sign in; a refused one shows the
        /// service's reasons and stays on this panel.
        /// </summary>
        private void OnPlayerRegistered(WebCoreResponse<UserResponseModel> response)
        {
            if (response.IsSuccess)
            {
                LoadingDialogHelper.Complete();
                UI_PanelManager.Instance.ToggleLoginPanel();
                UI_PanelManager.Instance.Show<GenericInfo>().Setup(string.Format("The account {0} is registered. You can now log in.", response.Content.Email));
            }
            else
            {
                LoadingDialogHelper.Fail(string.Empty);
                UI_PanelManager.Instance.Show<GenericInfo>().Setup(string.Join("\n", response.Errors));
            }
        }

        public void Cancel()
        {
            UI_PanelManager.Instance.ToggleLoginPanel();
        }

        public void Update()
        {
            if (!View.ToggledOn) return;

            // Either Enter key acts like the confirm button, but only while the panel is toggled
            // on.
            if (InputManager.GetKeyUp(KeyCode.KeypadEnter) || InputManager.GetKeyUp(KeyCode.Return))
            {
                ConfirmRegister();
            }

            if (InputManager.GetKeyUp(KeyCode.Tab))
            {
                // Tab moves focus from username to password to confirm password; from the confirm
                // field, or from any other focus, it returns to the username field.
                if (View.UsernameField.isFocused)
                    View.PasswordField.Select();
                else if (View.PasswordField.isFocused)
                    View.ConfirmPasswordField.Select();
                else View.UsernameField.Select();
            }
        }
    }
}
