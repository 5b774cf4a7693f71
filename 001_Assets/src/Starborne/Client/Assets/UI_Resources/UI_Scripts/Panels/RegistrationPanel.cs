/*
 * Holds the registration form's username, password and confirm-password fields and its confirm
 * button.
 */
using Assets.Code.Components.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class RegistrationPanel : ViewElementFade
    {
        public InputField UsernameField;
        public InputField PasswordField;
        public InputField ConfirmPasswordField;

        public Button ConfirmButton;
    }
}
