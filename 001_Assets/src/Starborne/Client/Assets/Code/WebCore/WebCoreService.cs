/*
 * Wraps the game's web back end in a single scene object that turns UI requests into coroutine
 * HTTP calls and reports the results through static events or callbacks. Every public call builds
 * a binding model and hands the request enumerator to Send. Send checks the stored credentials
 * first and may hold the request until the token has been refreshed. Login stores the token and
 * copies it into the client, and later calls rely on that. A payment flow opens the browser and
 * queues work that runs when the app regains focus.
 */
using System;
using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using Prosper;
using Starborne.Shared.WebCore.BindingModels;
using Starborne.Shared.WebCore.Data;
using Starborne.Shared.WebCore.Models.Response;
using Starborne.Shared.WebCore.ResponseModels;
using Starborne.WebCore.Common.BindingModels;
using Starborne.WebCore.Common.ResponseModels;
using Assets.UI_Resources.UI_Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Starborne.Client.Assets.Code.WebCore
{
    /// <summary>
    /// The events are static, so subscribers survive scene changes and need no instance reference.
    /// When a call passes an event, it hands over the delegate as it stands at that moment.
    /// Handlers added after the call are not notified, and if there are no subscribers the callback
    /// passed is null.
    /// </summary>
    public class WebCoreService : SingletonMonoBehaviour<WebCoreService>
    {
        public static event Action<WebCoreResponse<NewsListResponseModel>> NewsListReceived;

        public static event Action IsLoggingIn;

        public static event Action<WebCoreResponse<TokenResponseModel>> LoggedIn;

        public static event Action LoggedOut;

        public static event Action<WebCoreResponse<EulaInformationResponseModel>> EulaInformationReceived;

        public static event Action EulaAccepted;

        public static event Action JoiningServer;

        public static event Action<WebCoreResponse<ServerListResponseModel>> ServerListReceived;

        public static event Action<WebCoreResponse<ServerJoinResponseModel>> ServerJoinCancelled;

        public static event Action<WebCoreResponse<PacksResponseModel>> AvailablePacksReceived;

        public static event Action<WebCoreResponse<OffersResponseModel>> OffersReceived;

        public static event Action<WebCoreResponse<MonetaryTransactionResponseModel>> MonetaryTransactionCreated;

        public static event Action<WebCoreResponse<UserResponseModel>> PlayerRegistered;

        public static event Action<WebCoreResponse<InventoryResponseModel>> NewInventoryItemsReceived;

        /// <summary>
        /// This is null before login and while a refresh is in flight. IsConnected depends only on
        /// this field.
        /// </summary>
        protected ApiCredentials Credentials;

        public bool IsConnected => Credentials != null;

        /// <summary>
        /// The signed-in account's bearer token, for the services outside this client (support tickets).
        /// </summary>
        public string AccessToken => Credentials?.AccessToken;

        protected bool IsRefreshing;

        private const string ClientApplicationId = "YOUR_CLIENT_ID";

        private const string ClientApplicationSecret = "YOUR_CLIENT_SECRET";

        private WebCoreClient _client;

        private readonly System.Collections.Generic.List<Action> _onFocusActions = new System.Collections.Generic.List<Action>();

        /// <summary>
        /// The client is created here, so any API call made before Start runs would find a null
        /// _client.
        /// </summary>
        public void Start()
        {
            _client = new WebCoreClient(ClientConfig.ApiUrl);
            NewInventoryItemsReceived += OnNewInventoryItemsReceived;
        }

        /// <summary>
        /// Items are grouped by runtime type and listed in order of first appearance. For example,
        /// three packs and one avatar give "3x Commander packs" and "1x Profile picture". The
        /// method returns quietly on failure or an empty list.
        /// </summary>
        private static void OnNewInventoryItemsReceived(WebCoreResponse<InventoryResponseModel> response)
        {
            if (!response.IsSuccess)
                return;

            var items = response.Content.Items;
            if (!items.Any())
                return;

            var message = $"The following item(s) have been added to your global inventory:\n\n{string.Join("\n\n", response.Content.Items.GroupBy(x => x.GetType()).Select(x => $"{x.Count()}x {GetNameOf(x.Key)}{(x.Count() > 1 ? "s" : string.Empty)}").ToArray())}";
            SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericInfo().Setup(message, null);
        }

        private static string GetNameOf(Type type)
        {
            if (type == typeof(AvatarImageItemResponseModel))
                return "Profile picture";

            if (type == typeof(PackResponseModel))
                return "Commander pack";

            return "Unknown item";
        }

        /// <summary>
        /// The handler has to be removed because the static event outlives this instance. Without
        /// this, a later instance would subscribe again and the popup would show twice.
        /// </summary>
        public override void OnDestroy()
        {
            NewInventoryItemsReceived -= OnNewInventoryItemsReceived;
            base.OnDestroy();

            StopAllCoroutines();
        }

        #region News

        public void GetNewsList()
        {
            // This asks for the first two news items.
            var model = new GetNewsItemsBindingModel
            {
                Amount = 2,
                StartingFrom = 0
            };

            Send(_client.GetFromApi<NewsListResponseModel>("/api/News/Get", model, NewsListReceived));
        }

        #endregion

        #region Player Calls

        public void Register(string email, string password, string passwordRepeated)
        {
            var model = new RegisterPlayerBindingModel
            {
                Email = email,
                Password = password,
                ConfirmPassword = passwordRepeated
            };
            Send(_client.PostToApi<UserResponseModel>("/api/Player/Register", model, PlayerRegistered));
        }

        #endregion

        #region Account Calls

        public void Login(string username, string password)
        {
            // The same application id and secret go with both the password login and the refresh
            // request.
            var model = new TokenBindingModel(username, password, ClientApplicationId, ClientApplicationSecret);
            Send(_client.PostToApi<TokenResponseModel>("/Token", model, OnLoginComplete));
        }

        public void RefreshAccessToken(string refreshToken, Action<WebCoreResponse<TokenResponseModel>> returnFunction)
        {
            var model = new TokenRefreshBindingModel
            {
                RefreshToken = refreshToken,
                ClientId = ClientApplicationId,
                ClientSecret = ClientApplicationSecret
            };
            Send(_client.PostToApi<TokenResponseModel>("/Token", model, returnFunction));
        }

        /// <summary>
        /// The request only starts when CheckCredentials allows it. Otherwise it is sent again from
        /// the refresh callback.
        /// </summary>
        private void Send(IEnumerator sendFunction)
        {
            if (CheckCredentials(sendFunction))
            {
                StartCoroutine(sendFunction);
            }
        }

        /// <summary>
        /// The check returns true when there are no credentials, when the token is still valid, or
        /// when an expired token cannot be refreshed; in that last case the request is sent with
        /// the stale token. When a refresh is possible, it returns false and runs the refresh
        /// first.
        /// </summary>
        private bool CheckCredentials(IEnumerator sendFunction)
        {
            if (Credentials != null && Credentials.HasExpired)
            {
                if (Credentials.CanRefresh)
                {
                    var oldCredentials = Credentials;
                    // Credentials is cleared before the refresh call so that the refresh request
                    // passes this same check instead of triggering another refresh. Other requests
                    // made while the refresh is pending also pass the check and go out at once.
                    Credentials = null;

                    void OnTokenRefreshed(WebCoreResponse<TokenResponseModel> response)
                    {
                        // If the refresh fails, the held request is dropped and Credentials stays
                        // null.
                        if (response.IsSuccess)
                        {
                            Credentials = new ApiCredentials(response.Content.AccessToken, TimeSpan.FromSeconds(response.Content.ExpiresInSeconds), response.Content.RefreshToken);
                            _client.UpdateAccessToken(Credentials.AccessToken);
                            // The original enumerator is sent again once the new token is in the
                            // client.
                            Send(sendFunction);
                        }
                    }

                    RefreshAccessToken(oldCredentials.RefreshToken, OnTokenRefreshed);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// LoggedIn fires whether or not the login worked, so subscribers must check IsSuccess
        /// themselves.
        /// </summary>
        private void OnLoginComplete(WebCoreResponse<TokenResponseModel> response)
        {
            if (response.IsSuccess)
            {
                Credentials = new ApiCredentials(response.Content.AccessToken, TimeSpan.FromSeconds(response.Content.ExpiresInSeconds), response.Content.RefreshToken);
                // The roles from the token response are copied to NetworkRelay.
                NetworkRelay.Instance.RolesSupported = response.Content.Roles.ToList();
                _client.UpdateAccessToken(Credentials.AccessToken);
            }
            LoggedIn?.Invoke(response);
        }

        public void Logout()
        {
            // Logout is the one call that passes a null body with a parameterless callback.
            Send(_client.PostToApi("/api/Account/Logout", null, OnLoggedOut));
        }

        private void OnLoggedOut()
        {
            _client.UpdateAccessToken(null);
            LoggedOut?.Invoke();
        }

        public void ConfirmSeenInventoryItems(int[] ids)
        {
            var model = new ConfirmInventoryItemsBindingModel
            {
                ItemIds = ids
            };
            // The empty lambda means no one is told when the call ends.
            Send(_client.PostToApi("/api/Player/ConfirmInventoryItems", model, () => { }));
        }

        public void GetEulaInformation()
        {
            Send(_client.GetFromApi<EulaInformationResponseModel>("/api/Eula/GetLatest", null, EulaInformationReceived));
        }

        public void AcceptEula(int eulaId)
        {
            var model = new EulaAcceptanceBindingModel
            {
                EulaId = eulaId
            };
            Send(_client.PostToApi("/api/Eula/Accept", model, EulaAccepted));
        }

        #endregion

        #region Pack Calls

        public void GetPacksAvailable()
        {
            Send(_client.GetFromApi<PacksResponseModel>("/api/Pack/GetAvailable", null, AvailablePacksReceived));
        }

        #endregion

        #region Server Calls

        public void GetServerList()
        {
            Send(_client.GetFromApi<ServerListResponseModel>("/api/Server/Get", null, ServerListReceived));
        }

        /// <summary>
        /// This call reports to the caller's own callback rather than to an event.
        /// </summary>
        public void JoinServer(Guid serverId, Action<WebCoreResponse<ServerJoinResponseModel>> onComplete)
        {
            var model = new ServerJoinBindingModel { ServerId = serverId };
            Send(_client.PostToApi("/api/Server/Join", model, onComplete));
        }

        public void CancelJoin(Guid serverId)
        {
            var model = new ServerCancelJoinBindingModel { ServerId = serverId };
            Send(_client.PostToApi("/api/Server/CancelJoin", model, ServerJoinCancelled));
        }

        #endregion

        #region Offer Calls

        public void GetOffers()
        {
            Send(_client.GetFromApi<OffersResponseModel>("/api/Offer/Get", null, OffersReceived));
        }

        #endregion

        #region Inventory Calls

        public void GetNewInventoryItems()
        {
            Send(_client.GetFromApi<InventoryResponseModel>("/api/Player/GetNewInventoryItems", null, NewInventoryItemsReceived));
        }

        #endregion

        #region Transaction Calls

        public void CreateOfferTransaction(int offerId)
        {
            var model = new CreateMonetaryTransactionBindingModel
            {
                OfferId = offerId
            };

            // When the response has errors they are shown in a dialog. Otherwise the checkout page
            // opens in the system browser.
            void OnResponse(WebCoreResponse<MonetaryTransactionResponseModel> response)
            {
                if (response.Errors.Any())
                {
                    var messages = $"ERROR while requesting offer\n\n-{string.Join("\n- ", response.Errors)}";
                    SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog()
                        .Setup(messages, "OK", string.Empty, null, null, true, false);
                }
                else
                {
                    // Bloom is turned off while the browser is shown. OnFocus turns it back on and
                    // reloads packs and offers, so purchases show up after the player returns.
                    UI_Camera.ToggleBloom(false);

                    void OnFocus()
                    {
                        UI_Camera.ToggleBloom(true);
                        GetPacksAvailable();
                        GetOffers();
                    }

                    // The URL is the API base, then "/PaymentRequest/Submit/?", then the
                    // transaction model's query string.
                    var url = $"{ClientConfig.ApiUrl}{"/PaymentRequest/Submit"}/?{response.Content.ToUrlParameters()}";

                    _onFocusActions.Add(OnFocus);
                    Application.OpenURL(url);
                }
            }

            // The cast gives the local function a delegate type, which lets the compiler infer
            // PostToApi's response type.
            Send(_client.PostToApi("/api/Transaction/Create", model, (Action<WebCoreResponse<MonetaryTransactionResponseModel>>) OnResponse));
        }

        #endregion

        public void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                // The loop works on a snapshot, so removing from the list during the loop is
                // allowed. Each action is removed before it runs, so it runs once even if it
                // queues new work.
                foreach (var action in _onFocusActions.ToList())
                {
                    _onFocusActions.Remove(action);
                    action.Invoke();
                }
            }

            // This runs on both focus gain and focus loss, but only in the scene named "Game".
            // Each time it asks for new inventory items, and these lead to the popup above.
            if (SceneManager.GetActiveScene().name.Equals("Game"))
                SingletonMonoBehaviour<WebCoreService>.Instance.GetNewInventoryItems();
        }

        /// <summary>
        /// This lets other code raise ServerJoinCancelled, since a static event can only be invoked
        /// from inside its class.
        /// </summary>
        public void TriggerServerJoinCancelled(WebCoreResponse<ServerJoinResponseModel> response)
        {
            ServerJoinCancelled?.Invoke(response);
        }
    }
}
