// Stand-in for the game's web service (sign-in, EULA, news, server list, store and billing, and
// the support tickets of Tickets.cs; such a
// service is not rebuilt here): a small HTTP server on this machine that answers the routes the
// client calls, reading the library's binding models and answering with its response models. It
// keeps in memory the accounts registered with it, each with its roles (GameMaster for those its
// GameMasters setting names), and refuses a wrong password. It takes no money:
// a purchase it creates always stays unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using GameServerStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Starborne.Shared.WebCore.BindingModels;
using Starborne.Shared.WebCore.Models.Response;
using Starborne.Shared.WebCore.ResponseModels;
using Starborne.WebCore.Common;
using Starborne.WebCore.Common.BindingModels;
using Starborne.WebCore.Common.ResponseModels;

namespace WebServiceStandIn
{
	/// <summary>
	/// One account registered with the web service, with what it has bought and accepted.
	/// </summary>
	public class Account
	{
		public Guid Id { get; set; }

		public string Email { get; set; }

		public string Password { get; set; }

		public int? AcceptedEulaId { get; set; }

		/// <summary>
		/// The account's roles: User, and GameMaster for the accounts the service names.
		/// </summary>
		public List<RoleType> Roles { get; set; }

		/// <summary>
		/// Commander packs the account holds; packs not yet reported as new items are in NewItems too.
		/// </summary>
		public List<PackResponseModel> Packs { get; } = new List<PackResponseModel>();

		public List<InventoryItemResponseModel> NewItems { get; } = new List<InventoryItemResponseModel>();
	}

	/// <summary>
	/// The web-service stand-in: listens at its URL (a setting, by default DefaultUrl) and answers
	/// the client's routes from its accounts, its EULA, its news, the game servers it was given,
	/// and its store offers.
	/// </summary>
	public partial class WebService
	{
		public const string DefaultUrl = "http://127.0.0.1:5080";

		public const int EulaId = 1;

		public const string EulaContent = "End-user licence agreement of this local test service.\n\nThis service runs on this machine only. It keeps the accounts registered with it in memory and takes no payment.";

		private const string InvalidGrant = "The user name or password is incorrect.";

		private readonly object _lock = new object();
		private readonly HttpListener _listener = new HttpListener();
		private readonly List<Account> _accounts = new List<Account>();
		private readonly Dictionary<string, (Account Account, DateTime Expires)> _accessTokens = new Dictionary<string, (Account, DateTime)>();
		private readonly Dictionary<string, Account> _refreshTokens = new Dictionary<string, Account>();
		private readonly List<MonetaryTransactionResponseModel> _transactions = new List<MonetaryTransactionResponseModel>();

		/// <summary>
		/// Answers at url (e.g. "http://127.0.0.1:5080"), listing the game servers at the given
		/// addresses ("ip:port"); with none given, the game-server stand-in's default address.
		/// </summary>
		public WebService(string url = DefaultUrl, params string[] gameServerAddresses)
		{
			Url = url.TrimEnd('/');
			_listener.Prefixes.Add(Url + "/");

			if (gameServerAddresses == null || gameServerAddresses.Length == 0)
				gameServerAddresses = new[] { GameServer.DefaultAddress };

			Servers = gameServerAddresses.Select((address, index) => new ServerModel
			{
				Id = new Guid(index + 1, 0, 0, new byte[8]),
				IpAddress = address.Substring(0, address.LastIndexOf(':')),
				Port = int.Parse(address.Substring(address.LastIndexOf(':') + 1)),
				ServerName = index == 0 ? "Local" : "Local " + (index + 1),
				DisplayName = index == 0 ? "Local" : "Local " + (index + 1),
				Type = GameType.Development,
				MaxPlayers = 100,
				ServerStatus = ServerStatus.Online
			}).ToList();
		}

		public string Url { get; private set; }

		/// <summary>
		/// How long an access token lasts, in seconds.
		/// </summary>
		public int TokenLifetimeSeconds { get; set; } = 3600;

		public List<ServerModel> Servers { get; private set; }

		/// <summary>
		/// The e-mail addresses of the game-master accounts: these register with the GameMaster
		/// role beside User.
		/// </summary>
		public List<string> GameMasters { get; } = new List<string>();

		public List<NewsItemResponseModel> News { get; } = new List<NewsItemResponseModel>
		{
			new NewsItemResponseModel { Id = 1, DateCreated = new DateTime(2026, 1, 1), Title = "Local service", Content = "This client talks to a web service on this machine.", IsEnabled = true },
			new NewsItemResponseModel { Id = 2, DateCreated = new DateTime(2026, 1, 2), Title = "Servers", Content = "One game server runs beside it.", IsEnabled = true }
		};

		public List<OfferResponseModel> Offers { get; } = new List<OfferResponseModel>
		{
			new OfferResponseModel { OfferId = 1, DateCreated = new DateTime(2026, 1, 1), DateChanged = new DateTime(2026, 1, 1), Name = "Commander pack", Description = "One commander pack.", AmountOfBundles = 1, Cost = 499, Currency = "EUR", IsEnabled = true, AvatarImages = new AvatarImageResponseModel[0] },
			new OfferResponseModel { OfferId = 2, DateCreated = new DateTime(2026, 1, 1), DateChanged = new DateTime(2026, 1, 1), Name = "Five commander packs", Description = "Five commander packs.", AmountOfBundles = 5, Cost = 1999, Currency = "EUR", IsEnabled = true, AvatarImages = new AvatarImageResponseModel[0] }
		};

		/// <summary>
		/// The transactions created so far (copies).
		/// </summary>
		public IList<MonetaryTransactionResponseModel> Transactions
		{
			get
			{
				lock (_lock)
				{
					return _transactions.Select(Copy).ToList();
				}
			}
		}

		public void Start()
		{
			_listener.Start();
			Task.Run(Listen);
		}

		public void Stop()
		{
			_listener.Close();
		}

		private async Task Listen()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await _listener.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Serve(context));
			}
		}

		/// <summary>
		/// A reply: its HTTP status and its JSON body.
		/// </summary>
		private class Reply
		{
			public HttpStatusCode Status = HttpStatusCode.OK;
			public string Body;
		}

		private void Serve(HttpListenerContext context)
		{
			Reply reply;
			try
			{
				lock (_lock)
				{
					reply = Answer(context.Request);
				}
			}
			catch (JsonException e)
			{
				// A field that doesn't fit its binding model.
				reply = Error(HttpStatusCode.BadRequest, e.Message);
			}
			catch (Exception e)
			{
				reply = Error(HttpStatusCode.InternalServerError, e.Message);
			}

			try
			{
				var bytes = Encoding.UTF8.GetBytes(reply.Body);
				context.Response.StatusCode = (int)reply.Status;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				// The client went away before the answer.
			}
		}

		private Reply Answer(HttpListenerRequest request)
		{
			var path = request.Url.AbsolutePath.TrimEnd('/');
			// The support tickets' bodies are JSON, not form fields.
			if (path.StartsWith(TicketsPath, StringComparison.OrdinalIgnoreCase))
				return AnswerTicket(request, path);
			var fields = ReadFields(request);

			// Routes open to anyone.
			if (Is(path, ApiPaths.Token))
				return Token(fields);
			if (Is(path, ApiPaths.RegisterPlayer))
				return Register(Bind<RegisterPlayerBindingModel>(fields));
			if (Is(path, ApiPaths.GetNews))
				return GetNews(Bind<GetNewsItemsBindingModel>(fields));

			// Routes for a signed-in account.
			if (!IsRoute(path))
				return Error(HttpStatusCode.NotFound, "No HTTP resource was found that matches the request URI '" + request.Url + "'.");
			var account = Authorize(request);
			if (account == null)
				return Error(HttpStatusCode.Unauthorized, "Authorization has been denied for this request.");

			if (Is(path, ApiPaths.Logout))
				return Logout(request);
			if (Is(path, ApiPaths.GetLatest))
				return Ok(new EulaInformationResponseModel { EulaId = EulaId, HasAccepted = account.AcceptedEulaId == EulaId, EulaContent = EulaContent });
			if (Is(path, ApiPaths.AcceptEula))
				return AcceptEula(account, Bind<EulaAcceptanceBindingModel>(fields));
			if (Is(path, ApiPaths.GetServers))
				return Ok(new ServerListResponseModel { DateReceived = DateTime.UtcNow, Servers = Servers.ToArray() });
			if (Is(path, ApiPaths.GetOffers))
				return GetOffers(account);
			if (Is(path, ApiPaths.CreateTransaction))
				return CreateTransaction(account, Bind<CreateMonetaryTransactionBindingModel>(fields));
			if (Is(path, ApiPaths.GetPacksAvailable))
				return Ok(new PacksResponseModel { Packs = account.Packs.ToList() });
			return GetNewInventoryItems(account);
		}

		private static bool Is(string path, string route)
		{
			return string.Equals(path, route, StringComparison.OrdinalIgnoreCase);
		}

		private static bool IsRoute(string path)
		{
			return new[] { ApiPaths.Logout, ApiPaths.GetLatest, ApiPaths.AcceptEula, ApiPaths.GetServers, ApiPaths.GetOffers, ApiPaths.CreateTransaction, ApiPaths.GetPacksAvailable, ApiPaths.GetNewPlayerInventoryItems }
				.Any(route => Is(path, route));
		}

		#region Sign-in

		private Reply Token(Dictionary<string, string> fields)
		{
			string grantType;
			fields.TryGetValue("grant_type", out grantType);

			Account account;
			if (grantType == "password")
			{
				var model = Bind<TokenBindingModel>(fields);
				account = _accounts.SingleOrDefault(a => string.Equals(a.Email, model.Username, StringComparison.OrdinalIgnoreCase));
				if (account == null || account.Password != model.Password)
					return Json(HttpStatusCode.BadRequest, new Dictionary<string, string> { { "error", "invalid_grant" }, { "error_description", InvalidGrant } });
			}
			else if (grantType == "refresh_token")
			{
				var model = Bind<TokenRefreshBindingModel>(fields);
				if (model.RefreshToken == null || !_refreshTokens.TryGetValue(model.RefreshToken, out account))
					return Json(HttpStatusCode.BadRequest, new Dictionary<string, string> { { "error", "invalid_grant" }, { "error_description", "The refresh token is not valid." } });
				// A refresh token is spent when used; the answer carries a new one.
				_refreshTokens.Remove(model.RefreshToken);
			}
			else
			{
				return Json(HttpStatusCode.BadRequest, new Dictionary<string, string> { { "error", "unsupported_grant_type" } });
			}

			var accessToken = Guid.NewGuid().ToString("N");
			var refreshToken = Guid.NewGuid().ToString("N");
			_accessTokens[accessToken] = (account, DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds));
			_refreshTokens[refreshToken] = account;

			return Ok(new TokenResponseModel
			{
				AccessToken = accessToken,
				TokenType = "bearer",
				ExpiresIn = TokenLifetimeSeconds.ToString(),
				Email = account.Email,
				IssuedAt = DateTime.UtcNow.ToString("r"),
				// As the client parses them: role names joined with ';'.
				RolesValue = string.Join(";", account.Roles),
				RefreshToken = refreshToken,
				// No mail is sent, so an account counts as confirmed from its registration.
				IsConfirmed = true
			});
		}

		private Account Authorize(HttpListenerRequest request)
		{
			var header = request.Headers["Authorization"];
			if (header == null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
				return null;

			(Account Account, DateTime Expires) entry;
			if (!_accessTokens.TryGetValue(header.Substring(7).Trim(), out entry) || entry.Expires <= DateTime.UtcNow)
				return null;
			return entry.Account;
		}

		private Reply Logout(HttpListenerRequest request)
		{
			_accessTokens.Remove(request.Headers["Authorization"].Substring(7).Trim());
			return Ok(new EmptyResponseModel());
		}

		private Reply Register(RegisterPlayerBindingModel model)
		{
			var errors = new Dictionary<string, string[]>();
			if (string.IsNullOrWhiteSpace(model.Email) || !model.Email.Contains("@"))
				errors["model.Email"] = new[] { "The Email field is not a valid e-mail address." };
			else if (_accounts.Any(a => string.Equals(a.Email, model.Email, StringComparison.OrdinalIgnoreCase)))
				errors["model.Email"] = new[] { "Email '" + model.Email + "' is already taken." };
			if (string.IsNullOrEmpty(model.Password) || model.Password.Length < 6)
				errors["model.Password"] = new[] { "The Password must be at least 6 characters long." };
			if (model.Password != model.ConfirmPassword)
				errors["model.ConfirmPassword"] = new[] { "The password and confirmation password do not match." };
			if (errors.Any())
				return Invalid(errors);

			var account = new Account { Id = Guid.NewGuid(), Email = model.Email, Password = model.Password, Roles = new List<RoleType> { RoleType.User } };
			if (GameMasters.Any(email => string.Equals(email, model.Email, StringComparison.OrdinalIgnoreCase)))
				account.Roles.Add(RoleType.GameMaster);
			_accounts.Add(account);

			return Ok(new UserResponseModel
			{
				Id = account.Id,
				Name = account.Email,
				Email = account.Email,
				IsConfirmed = true,
				Roles = account.Roles,
				InventoryById = new Dictionary<string, int>()
			});
		}

		private Reply AcceptEula(Account account, EulaAcceptanceBindingModel model)
		{
			if (model.EulaId != EulaId)
				return Invalid(new Dictionary<string, string[]> { { "model.EulaId", new[] { "There is no EULA with id " + model.EulaId + "." } } });

			account.AcceptedEulaId = model.EulaId;
			return Ok(new EulaAcceptanceResponseModel());
		}

		#endregion

		private Reply GetNews(GetNewsItemsBindingModel model)
		{
			var items = News.Where(n => n.IsEnabled).OrderByDescending(n => n.DateCreated).Skip(model.StartingFrom).Take(model.Amount).ToArray();
			return Ok(new NewsListResponseModel { NewsItems = items });
		}

		#region Store

		private Reply GetOffers(Account account)
		{
			var offers = Offers.Where(o => o.IsEnabled).Select(o =>
			{
				var copy = Copy(o);
				copy.IsHasBeenPurchasedByUser = _transactions.Any(t => t.PlayerId == account.Id && t.OfferId == o.OfferId && t.State == TransactionState.Complete);
				return copy;
			}).ToList();
			return Ok(new OffersResponseModel { BundleOffers = offers });
		}

		/// <summary>
		/// Creates a pending transaction for the offer. Payment would be taken on the payment page;
		/// this stand-in takes none, so the transaction stays pending.
		/// </summary>
		private Reply CreateTransaction(Account account, CreateMonetaryTransactionBindingModel model)
		{
			var offer = Offers.SingleOrDefault(o => o.OfferId == model.OfferId && o.IsEnabled);
			if (offer == null)
				return Invalid(new Dictionary<string, string[]> { { "model.OfferId", new[] { "There is no offer with id " + model.OfferId + "." } } });
			if (offer.IsLimitedToOnePerPlayer && _transactions.Any(t => t.PlayerId == account.Id && t.OfferId == offer.OfferId && t.State == TransactionState.Complete))
				return Invalid(new Dictionary<string, string[]> { { "model.OfferId", new[] { "This offer can be bought once only." } } });

			var transaction = new MonetaryTransactionResponseModel
			{
				Id = _transactions.Count + 1,
				DateCreated = DateTime.UtcNow,
				State = TransactionState.Pending,
				OfferId = offer.OfferId,
				Amount = offer.AmountOfBundles,
				Cost = offer.Cost,
				Currency = offer.Currency,
				PlayerId = account.Id,
				PlayerEmail = account.Email
			};
			_transactions.Add(transaction);
			return Ok(transaction);
		}

		/// <summary>
		/// Reports the items added since the last call once each.
		/// </summary>
		private Reply GetNewInventoryItems(Account account)
		{
			var items = account.NewItems.ToList();
			account.NewItems.Clear();
			return Ok(new InventoryResponseModel { Items = items });
		}

		#endregion

		#region Reading and writing

		/// <summary>
		/// The form fields of a POST body and the query parameters, by name (any case).
		/// </summary>
		private static Dictionary<string, string> ReadFields(HttpListenerRequest request)
		{
			var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string key in request.QueryString.AllKeys.Where(k => k != null))
				fields[key] = request.QueryString[key];

			if (request.HasEntityBody)
			{
				string body;
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd().Trim('\0', ' ', '\r', '\n');
				foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var parts = pair.Split(new[] { '=' }, 2);
					fields[Unescape(parts[0])] = parts.Length > 1 ? Unescape(parts[1]) : string.Empty;
				}
			}
			return fields;
		}

		private static string Unescape(string value)
		{
			return Uri.UnescapeDataString(value.Replace('+', ' '));
		}

		/// <summary>
		/// Fills a binding model from the fields, matching its JSON names in any case.
		/// </summary>
		private static T Bind<T>(Dictionary<string, string> fields)
		{
			var json = new JObject();
			foreach (var field in fields)
				json[field.Key] = field.Value;
			return json.ToObject<T>();
		}

		private static T Copy<T>(T model)
		{
			return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(model));
		}

		/// <summary>
		/// A response model as the client reads it: JSON with the type names it asks for.
		/// </summary>
		private static Reply Ok(object model)
		{
			return new Reply { Body = JsonConvert.SerializeObject(model, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }) };
		}

		private static Reply Json(HttpStatusCode status, object body)
		{
			return new Reply { Status = status, Body = JsonConvert.SerializeObject(body) };
		}

		private static Reply Error(HttpStatusCode status, string message)
		{
			return Json(status, new Dictionary<string, string> { { "Message", message } });
		}

		/// <summary>
		/// A refused request with the message of each field that failed.
		/// </summary>
		private static Reply Invalid(Dictionary<string, string[]> modelState)
		{
			return Json(HttpStatusCode.BadRequest, new { Message = "The request is invalid.", ModelState = modelState });
		}

		#endregion
	}
}
