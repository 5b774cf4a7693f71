using Assets.UI_Resources.UI_Scripts;
using Prosper;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Shared.Commons.Responses.Operations;
using Starborne.WebCore.Common.ResponseModels;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility
{
    /// <summary>
    /// Shows the loading dialog for each step of signing in and entering a server (logging in,
    /// creating a player, connecting, entering, joining) and ends it with the step's result.
    /// </summary>
    public static class LoadingDialogHelper
    {
        /// <summary>
        /// The dialog of the step under way, or null when none is.
        /// </summary>
        private static GenericLoading _dialog;

        public static void ShowLoggingIn()
        {
            Show("Logging in...");
        }

        public static void ShowCreatingPlayer()
        {
            Show("Creating player...");
        }

        public static void ShowConnecting()
        {
            Show("Connecting to server...");
        }

        public static void ShowEnteringGame()
        {
            Show("Entering game...");
        }

        public static void ShowJoiningServer()
        {
            Show("Joining server...");
        }

        /// <summary>
        /// Ends the step under way as done; the dialog closes.
        /// </summary>
        public static void Complete()
        {
            var dialog = _dialog;
            _dialog = null;
            if (dialog != null)
                dialog.LoadingComplete();
        }

        /// <summary>
        /// Ends the step under way as failed, with the reason if one is given; the dialog closes.
        /// </summary>
        public static void Fail(string reason = "")
        {
            var dialog = _dialog;
            _dialog = null;
            if (dialog != null)
                dialog.LoadingFailed(reason ?? string.Empty);
        }

        /// <summary>
        /// The licence check ends the login step.
        /// </summary>
        public static void OnEulaInformationReceived(WebCoreResponse<EulaInformationResponseModel> response)
        {
            if (response.IsSuccess)
                Complete();
            else
                Fail(string.Join(" ", response.Errors));
        }

        /// <summary>
        /// Entered: the join follows. A player still to be created ends the step, so the creation
        /// panel can be used; any other code fails it.
        /// </summary>
        public static void OnGameEntered(EnterGameResponse response)
        {
            switch (response.ResponseCode)
            {
                case ResponseCode.OK:
                    ShowJoiningServer();
                    break;
                case ResponseCode.CreatePlayer:
                    Complete();
                    break;
                default:
                    Fail(response.DebugMessage ?? string.Empty);
                    break;
            }
        }

        /// <summary>
        /// Shows the loading dialog with the message; it closes itself once ended.
        /// </summary>
        private static void Show(string message)
        {
            var dialog = UI_PanelManager.Instance.Show<GenericLoading>();
            if (dialog == null)
                return;

            dialog.Setup(message);
            dialog.OnDismiss.RemoveAllListeners();
            dialog.OnDismiss.AddListener(() => UI_PanelManager.Instance.Dismiss(dialog.gameObject));
            _dialog = dialog;
        }
    }
}
