/*
 * Declares shared enums, interfaces and constants for the game and its web service: card slot and
 * card identifiers, payment notification codes and states, transaction and server states, roles,
 * and the relative URL paths of the web API. None of it runs; the types only fix names and numbers
 * that other code stores, compares or sends. Several enums give a second name to an existing
 * value, so one number can have two names. Changing an existing number changes how values already
 * stored or sent are read.
 */
namespace Starborne.Shared.Commons.Attributes.Cards.Slots
{
	using System;
	using Prosper.Attributes.Cards;

	/// <summary>
	/// Values are grouped with gaps (ship slots from 0, focus slots from 20, station modules
	/// scattered), so they cannot be used directly as contiguous array indices.
	/// </summary>
	public enum CardSlotIndex
	{
		/// <summary>
		/// Undefined at -1 keeps 0 free for Structure, so a default-initialised CardSlotIndex reads
		/// as Structure, not Undefined.
		/// </summary>
		Undefined = -1,

		//Normal ship slots
		Structure = 0,
		System = 1,
		Engineering = 2,
		Hardpoint = 3,
		Hull = 4,
		Utility = 5,

		//Player focus slots
		Character = 20,
		Rune = 21,

		//StationModule slots
		StationModule_10001 = 10001,
		StationModule_10002 = 10002,
		StationModule_10003 = 10003,
		StationModule_10101 = 10101,
		StationModule_10201 = 10201,
		StationModule_MissileBattery2 = 100012,
		StationModule_MiningOutpost4 = 100074,
		StationModule_7 = 60,
		StationModule_8 = 70,
		StationModule_9 = 80,
		/// <summary>
		/// NONE shares -1 with Undefined, so ToString on -1 may return either name, and parsing
		/// either name gives the same value.
		/// </summary>
		NONE = Undefined
	}

	/// <summary>
	/// A slot carries its index and a removal lock; Allows decides per card whether that card may
	/// be placed in this slot.
	/// </summary>
	public interface ICardSlot
	{
		CardSlotIndex Index { get; set; }
		bool CanNotRemove { get; set; }

		bool Allows(Card card);
	}
}

namespace Starborne.Shared.Commons.GamePieces.Cards
{
	/// <summary>
	/// Identifiers are explicit and non-sequential, so each member's number must stay fixed when
	/// members are added or reordered.
	/// </summary>
	public enum CardId
	{
		Fleet_IllegalSensor = 2019,
		Station_MiningCabal = 9004,
		StationNeophyteNepotist = 503,
		StationCarboplasticCubicles = 1500,
		StationCommandersConclave = 1505,
		StationElectromagneticLaunchPad = 1506,
		s = 1507
	}
}

namespace Starborne.Shared.WebCore
{
	/// <summary>
	/// Unknown is 0, so an unset or default value of this type reads as Unknown rather than as a
	/// real event.
	/// </summary>
	public enum AdyenNotificationEventCode
	{
		Unknown = 0,

		NOTIFICATIONTEST = 1,
		AUTHORISATION = 2,
		CANCELLATION = 3,
		REFUND = 4,
		CANCEL_OR_REFUND = 5,
		CAPTURE = 6,
		CAPTURE_FAILED = 7,
		REFUND_FAILED = 8,
		REFUNDED_REVERSED = 9,
		PAIDOUT_REVERSED = 10,
		REQUEST_FOR_INFORMATION = 11,
		CHARGEBACK = 12,
		CHARGEBACK_REVERSED = 13,
		NOTIFICATION_OF_CHARGEBACK = 14,
		NOTIFICATION_OF_FRAUD = 15,
		MANUAL_REVIEW_ACCEPT = 16,
		MANUAL_REVIEW_REJECT = 17,
		RECURRING_CONTRACT = 18,
		PAYOUT_EXPIRE = 19,
		PAYOUT_DECLINE = 20,
		PAYOUT_THIRDPARTY = 21,
		REFUND_WITH_DATA = 22,
		AUTHORISE_REFERRAL = 23,
		EXPIRE = 24,
		FRAUD_ONLY = 25,
		FUND_TRANSFER = 26,
		HANDLED_EXTERNALLY = 27,
		OFFER_CLOSED = 28,
		ORDER_OPENED = 29,
		ORDER_CLOSED = 30,
		PENDING = 31,
		PROCESS_RETRY = 32,
		REPORT_AVAILABLE = 33
	}

	/// <summary>
	/// Tracks how far a received notification has been handled; 0 is UnknownState, so a default
	/// value never looks processed.
	/// </summary>
	public enum AdyenNotificationState
	{
		UnknownState = 0,
		WaitingToBeProcessed = 1,
		BeingProcessed = 2,
		NoHandlerForEventCode = 3,
		ErrorWhileProcessing = 4,
		SuccessfullyProcessed = 5,
		TransactionAlreadyProcessed = 6
	}

	public enum ApplicationType
	{
		JavaScript = 0x00,
		NativeConfidential = 0x01,
	}
}

namespace Starborne.Shared.WebCore.Utilities
{
	using System;

	/// <summary>
	/// The cost is a whole number in Int32, with no fractional part, and is only meaningful
	/// together with its Currency string.
	/// </summary>
	public interface ICurrencyCodeAndIntegerBasedCost
	{
		Int32 Cost { get; set; }

		String Currency { get; set; }
	}
}

namespace Starborne.WebCore.Common
{
	public enum GameType
	{
		Public = 0,
		Test = 1,
		Development = 2,
	}
	/// <summary>
	/// None is 0, so a newly created value that has not been set reads as None rather than Pending.
	/// </summary>
	public enum TransactionState
	{
		None = 0,
		Pending = 1,
		Processing = 2,
		Complete = 3,
		Cancelled = 4,
		ApplyingForRefund = 5,
		Refunded = 6,
		Error = 7,
		AwaitingNotification = 8
	}
}

namespace Starborne.WebCore.Common.BindingModels
{
	using System;

	/// <summary>
	/// These are const, so C# copies each string into every assembly that uses it; changing a path
	/// needs those callers rebuilt too.
	/// </summary>
	public static class ApiPaths
	{
		public const String GetBadRequest = "/api/Test/GetBadRequest";
		public const String GetBadRequestWithModelStateError = "/api/Test/GetBadRequestWithModelStateError";
		public const String GetOk = "/api/Test/GetOk";
		public const String GetOkWithResponseModel = "/api/Test/GetOkWithResponseModel";
		public const String PostBadRequest = "/api/Test/PostBadRequest";
		public const String PostBadRequestWithModelStateError = "/api/Test/PostBadRequestWithModelStateError";
		public const String PostOk = "/api/Test/PostOk";
		public const String PostOkWithResponseModel = "/api/Test/PostOkWithResponseModel";

		/// <summary>
		/// Unlike most entries this path has no "/api" prefix, as does SubmitPaymentRequest below.
		/// </summary>
		public const String Token = "/Token";

		public const String Logout = "/api/Account/Logout";
		public const String GetUser = "/api/Account/GetUser";
		public const String UpdatePlayerAccount = "/api/Account/UpdatePlayer";
		public const String DeleteAccount = "/api/Account/Delete";
		public const String ImportUsers = "/api/Account/ImportUsers";
		public const String GetAccountsConfirmedState = "/api/Account/GetConfirmedState";

		public const String GetServers = "/api/Server/Get";
		public const String RegisterServer = "/api/Server/Register";
		public const String JoinServer = "/api/Server/Join";
		public const String CancelJoinServer = "/api/Server/CancelJoin";
		public const String ServerHeartbeat = "/api/Server/SendHeartbeat";

		public const String GetServerRegistrationTokens = "/api/ServerRegistrationToken/Get";
		public const String CreateServerRegistrationToken = "/api/ServerRegistrationToken/Create";
		public const String UpdateServerRegistrationToken = "/api/ServerRegistrationToken/Update";
		public const String RemoveServerRegistrationToken = "/api/ServerRegistrationToken/Remove";

		public const String GetPlayers = "/api/Player/Get";
		public const String RegisterPlayer = "/api/Player/Register";
		public const String CreatePlayer = "/api/Player/Create";
		public const String ConfirmPlayerToken = "/api/Player/ConfirmToken";
		public const String GetPlayerAvatarInventory = "/api/Player/GetAvatarInventory";
		public const String ConfirmPlayerInventoryItems = "/api/Player/ConfirmInventoryItems";
		public const String GetNewPlayerInventoryItems = "/api/Player/GetNewInventoryItems";
		public const String SetPassword = "/api/Player/SetPassword";
		public const String BanPlayer = "/api/Player/Ban";
		public const String LiftBanOnPlayer = "/api/Player/LiftBan";

		public const String GetEulas = "/api/Eula/GetEulas";
		public const String GetEula = "/api/Eula/GetEula";
		public const String GetLatest = "/api/Eula/GetLatest";
		public const String CreateEula = "/api/Eula/Create";
		public const String DeleteEula = "/api/Eula/Delete";
		public const String AcceptEula = "/api/Eula/Accept";

		public const String GetNews = "/api/News/Get";
		public const String GetNewsItem = "/api/News/GetItem";
		public const String CreateNewsItem = "/api/News/Create";
		public const String UpdateNewsItem = "/api/News/Update";

		public const String GetOffers = "/api/Offer/Get";
		public const String GetOffer = "/api/Offer/GetById";
		public const String CreateOffer = "/api/Offer/Create";
		public const String UpdateOffer = "/api/Offer/Update";

		public const String CreateTransaction = "/api/Transaction/Create";
		public const String SearchTransactions = "/api/Transaction/Search";
		public const String GetUserTransactions = "/api/Transaction/GetForUser";
		public const String CancelTransaction = "/api/Transaction/Cancel";
		public const String RefundTransaction = "/api/Transaction/Refund";

		public const String SubmitPaymentRequest = "/PaymentRequest/Submit";
		
		public const String GetAllAvatarImages = "/api/AvatarImage/GetAll";

		public const String SpendPack = "/api/Pack/Spend";
		public const String GivePacksToPlayer = "/api/Pack/GiveToPlayer";
		public const String GetPacksAvailable = "/api/Pack/GetAvailable";
		public const String GetAdyenNotifications = "/api/Adyen/GetNotifications";
		public const String ReceiveAdyenNotification = "/api/Adyen/ReceiveNotification";
		public const String HandleAdyenNotification = "/api/Adyen/HandleNotification";


		public const String GetWebsiteAccounts = "/api/Website/GetAccounts";
		public const String CreateWebsiteAccount = "/api/Website/CreateAccount";

		public const String GetClientApplications = "/api/ClientApplication/Get";
		public const String CreateClientApplication = "/api/ClientApplication/Create";
	}

	public enum PlayerProperty
	{
		EmailAddress = 0,
		Role = 1,
	}
}

namespace Starborne.WebCore.Common.ResponseModels
{
	/// <summary>
	/// The underlying type is byte, so every value must lie between 0 and 255.
	/// </summary>
	public enum RoleType : byte
	{
		None = 0,
		User = 1,
		Tester = 2,
		Developer = 3,
		GameMaster = 4,
		Administrator = 5,
		Server = 6,
		LoadTester = 7,
		Website = 8,

		/// <summary>
		/// The client's names for the roles above.
		/// </summary>
		GAME_MASTER = GameMaster,
		/// <summary>
		/// Enum.Parse is case-sensitive by default, so PLAYER and player are separate names; both
		/// map to User's value, as GAME_MASTER maps to GameMaster's.
		/// </summary>
		PLAYER = User,
		player = User,
	}

	public enum ServerStatus : byte
	{
		Initializing = 0,
		Up = 1,
		Down = 2,
		UnderMaintainance = 3,

		/// <summary>
		/// The client's name for Up.
		/// </summary>
		Online = Up,
	}

}

namespace Weighted_Randomizer
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Extends ICollection with a weight per key; each Next method picks a key, and NextWithRemoval
	/// differs from NextWithReplacement by also taking that key out.
	/// </summary>
	public interface IWeightedRandomizer<TKey> : ICollection<TKey>
	{
		/// <summary>
		/// Weights are int but their sum is long, so a total of many large weights does not
		/// overflow a 32-bit value.
		/// </summary>
		long TotalWeight { get; }

		TKey NextWithReplacement();
		TKey NextWithRemoval();

		void Add(TKey key, int weight);

		/// <summary>
		/// The indexer offers the same read and write access to a key's weight as GetWeight and
		/// SetWeight.
		/// </summary>
		int this[TKey key] { get; set; }
		int GetWeight(TKey key);
		void SetWeight(TKey key, int weight);
	}
}
