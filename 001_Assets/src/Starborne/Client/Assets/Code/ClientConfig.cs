namespace Starborne.Client.Assets.Code
{
    /// <summary>
    /// The client's settings: the web service's address and the pages it links to, whether new
    /// accounts may register, and the client's version. Every address points at this machine.
    /// </summary>
    public static class ClientConfig
    {
        /// <summary>
        /// Base address of the web service (sign-in, EULA, news, server list, store).
        /// </summary>
        public static string ApiUrl { get; set; } = "http://127.0.0.1:5080";

        /// <summary>
        /// Page opened to reset a forgotten password.
        /// </summary>
        public static string PasswordResetUrl { get; set; } = "http://127.0.0.1:5080/Account/ResetPassword";

        /// <summary>
        /// Page that sends a new confirmation link for an unconfirmed account.
        /// </summary>
        public static string AccountConfirmationUrl { get; set; } = "http://127.0.0.1:5080/Account/ResendConfirmation";

        /// <summary>
        /// Shows the register button on the login panel.
        /// </summary>
        public static bool IsRegistrationEnabled { get; set; } = true;

        /// <summary>
        /// The client's version, parsed by ClientVersion.
        /// </summary>
        public static string Version { get; set; } = "1.0.0";
    }
}
