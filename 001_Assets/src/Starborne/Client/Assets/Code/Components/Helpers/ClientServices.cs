/*
 * A static registry of client services keyed by type name. The static constructor runs
 * PopulateHandlers, which registers each handler and hands most of them to their manager classes.
 * Some handlers take earlier ones in their constructors, so registration order matters.
 * InitializeHandlers and ClearState then call Initialize or Clear on each handler in a fixed
 * order. ClearState raises GameStateResetting first, so listeners react before any handler is
 * emptied.
 */
using System;
using System.Collections.Generic;
using Assets.Code.ClientModel.Handlers;
using Prosper;
using Prosper.Client;
using Prosper.Client.Handlers;
using Prosper.ClientModel;
using Prosper.Commons.Managers;
using Prosper.GamePieces.Structures;
using Prosper.Handlers;
using Prosper.Managers;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Handlers;
using Starborne.Commons.Managers.Events;
using Starborne.Commons.Managers.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Players.Profile;
namespace Starborne.Client.Assets.Code.Components.Helpers
{
    public class ClientServices
    {
        /// <summary>
        /// Keys are the short name of the generic type argument without its namespace, so two types
        /// with the same simple name share one slot.
        /// </summary>
        public static readonly Dictionary<string, IService> ServiceDictionary = new Dictionary<string, IService>();

        public static event Action GameStateResetting;

        static ClientServices()
        {
            PopulateHandlers();
        }

        /// <summary>
        /// Running this again keeps the registered instances, because AddIfMissing discards the new
        /// ones and each manager is handed the registered handler again.
        /// </summary>
        public static void PopulateHandlers()
        {
            DebugLogger.RegisterLogger(new ClientLogger());

            AddIfMissing(new PlayerHandler());
            PlayerManager.AssignHandler(Get<PlayerHandler>());
            AddIfMissing(new OutpostHandler());
            OutpostManager.AssignHandler(Get<OutpostHandler>());
            AddIfMissing(new ClaimHandler());
            ClaimManager.AssignHandler(ClaimHandler.Instance);
            // The Outpost and Claim handlers must already be registered, because Get returns null
            // for a missing service and the station handler would receive it.
            AddIfMissing(new StationHandler(Get<OutpostHandler>(), Get<ClaimHandler>()));
            StationManager.AssignHandler(Get<StationHandler>());
            AddIfMissing(new EmpireHandler(Get<StationHandler>(), Get<OutpostHandler>()));
            EmpireManager.AssignHandler(Get<EmpireHandler>());
            AddIfMissing(new FleetHandler());
            FleetManager.AssignHandler(Get<FleetHandler>());
            AddIfMissing(new MovementEventHandler());
            MovementEventManager.AssignHandler(Get<MovementEventHandler>());
            AddIfMissing(new AllianceHandler());
            AllianceManager.AssignHandler(Get<AllianceHandler>());
            AddIfMissing(new AllianceInvitationHandler());
            AllianceInvitationManager.AssignHandler(Get<AllianceInvitationHandler>());
            AddIfMissing(new GameEventHandler());
            GameEventManager.AssignHandler(Get<GameEventHandler>());
            AddIfMissing(new MissionDetectionHandler());
            MissionDetectionManager.AssignHandler(Get<MissionDetectionHandler>());
            AddIfMissing(new PlayerProfileHandler());
            PlayerProfileManager.AssignHandler(Get<PlayerProfileHandler>());
            AddIfMissing(new ProbeHandler());
            ProbeManager.AssignHandler(Get<ProbeHandler>());
            // Needs all four handlers above it; this handler and the ones below it are registered
            // without any manager assignment.
            AddIfMissing(new VisionHandler(Get<EmpireHandler>(), Get<StationHandler>(), Get<OutpostHandler>(), Get<ProbeHandler>()));
            AddIfMissing(new GlobalInventoryHandler());

            AddIfMissing(new TradeHandler());
            AddIfMissing(new GameStateHandler());
            AddIfMissing(new MessageHeaderHandler());
            AddIfMissing(new PointOfInterestHandler());
        }

        #region InitializeHandlers
        /// <summary>
        /// Each call goes through Get, so a type that was never registered, or was replaced with
        /// null, throws a NullReferenceException here.
        /// </summary>
        public static void InitializeHandlers()
        {
            Initialize<ProbeHandler>();
            Initialize<VisionHandler>();
            Initialize<PlayerProfileHandler>();
            Initialize<MissionDetectionHandler>();
            Initialize<GameEventHandler>();
            Initialize<AllianceInvitationHandler>();
            Initialize<PlayerHandler>();
            Initialize<EmpireHandler>();
            Initialize<StationHandler>();
            Initialize<OutpostHandler>();
            Initialize<FleetHandler>();
            Initialize<MovementEventHandler>();
            Initialize<ClaimHandler>();
            Initialize<AllianceHandler>();
            Initialize<MessageHeaderHandler>();
            Initialize<GameStateHandler>();
            Initialize<TradeHandler>();
            Initialize<GlobalInventoryHandler>();
            Initialize<PointOfInterestHandler>();
            UnityEngine.Debug.Log("Initialized handlers");
        }
        #endregion

        #region ClearState
        public static void ClearState()
        {
            // The event is raised before any handler is cleared, so subscribers can still read the
            // old state.
            GameStateResetting?.Invoke();
            Clear<TradeHandler>();
            Clear<MovementEventHandler>();
            Clear<MissionDetectionHandler>();
            Clear<MessageHeaderHandler>();
            Clear<GameEventHandler>();
            Clear<ProbeHandler>();
            Clear<VisionHandler>();
            Clear<AllianceInvitationHandler>();
            Clear<AllianceHandler>();
            Clear<PlayerProfileHandler>();
            Clear<GameStateHandler>();
            Clear<FleetHandler>();
            Clear<OutpostHandler>();
            Clear<StationHandler>();
            Clear<ClaimHandler>();
            Clear<EmpireHandler>();
            Clear<PlayerHandler>();
            Clear<GlobalInventoryHandler>();
            Clear<PointOfInterestHandler>();
        }
        #endregion

        #region Add / Get Services

        /// <summary>
        /// The key comes from T at compile time: AddIfMissing(new PlayerHandler()) uses
        /// "PlayerHandler", but a value typed as IService would be stored under "IService".
        /// </summary>
        public static void AddIfMissing<T>(T service) where T : IService
        {
            var type = typeof(T);
            if (!ServiceDictionary.ContainsKey(type.Name)) Add(service);
        }

        /// <summary>
        /// Returns the previous service, or default(T) when none was registered, so the caller can
        /// restore or dispose it.
        /// </summary>
        public static T Replace<T>(T service) where T : IService
        {
            var type = typeof(T);
            var replaced = Get<T>();
            ServiceDictionary[type.Name] = service;
            return replaced;
        }

        private static void Add<T>(T service) where T : IService
        {
            var type = typeof(T);
            ServiceDictionary[type.Name] = service;
        }

        /// <summary>
        /// Returns default(T) for a missing name; an entry of another type under the same name
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public static T Get<T>() where T : IService
        {
            var type = typeof(T);
            return ServiceDictionary.ContainsKey(type.Name)
                       ? (T)ServiceDictionary[type.Name]
                       : default(T);
        }
        #endregion
        #region Initialize / Clear handlers
        private static void Initialize<T>() where T : IService
        {
            Get<T>().Initialize();
        }

        private static void Clear<T>() where T : IService
        {
            Get<T>().Clear();
        }
        #endregion
    }
}
