using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper.ClientModel.Handlers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Responses.Operations;
using Starborne.WebCore.Common.ResponseModels;
using UnityEngine;

namespace Prosper
{
    /// <summary>
    /// The client's connection to the game server. It connects the Photon peer to the chosen
    /// server and enters the game there, sends operations, and hands each response and event to
    /// the listeners registered for its code (Operations, Events). The peer is serviced every
    /// frame, so responses and events arrive on the main thread.
    /// </summary>
    public class NetworkRelay : SingletonMonoBehaviour<NetworkRelay>, IPhotonPeerListener
    {
        private const string ApplicationName = "Starborne";

        private static readonly object TypesLock = new object();
        private static bool _typesRegistered;

        private PhotonPeer _peer;

        /// <summary>
        /// The role the connection enters the game as.
        /// </summary>
        private RoleType _role;

        /// <summary>
        /// Raised when the peer connects, and when it drops or fails to connect. A disconnect the
        /// client asks for (DisconnectPeer) is not raised.
        /// </summary>
        public static event Action<PeerStateValue> PeerStateChanged;

        /// <summary>
        /// Raised once the peer is connected, before EnterGame is sent.
        /// </summary>
        public event Action Connected;

        private readonly Operations _operations = new Operations();
        private readonly Events _events = new Events();

        public Operations Operations
        {
            get { return _operations; }
        }

        public Events Events
        {
            get { return _events; }
        }

        /// <summary>
        /// The roles the logged-in account holds, set by the web login.
        /// </summary>
        public List<RoleType> RolesSupported = new List<RoleType>();

        /// <summary>
        /// The server connected to last; a reconnect goes there again.
        /// </summary>
        public ServerModel Server { get; private set; }


        protected void Update()
        {
            if (_peer != null)
            {
                _peer.Service();
            }
        }

        /// <summary>
        /// Connects to the server (null: the last one again) and enters the game there as the
        /// role; the EnterGame response goes to the EnterGameResponse listeners.
        /// </summary>
        public void StartConnectionProcess(ServerModel server, RoleType role)
        {
            if (server != null)
            {
                Server = server;
            }
            if (Server == null)
            {
                throw new InvalidOperationException("No server to connect to.");
            }
            _role = role;

            DisconnectPeer();
            RegisterTypes();
            _peer = new PhotonPeer(this, ConnectionProtocol.Udp);
            _peer.Connect(Server.IpAddress + ":" + Server.Port, ApplicationName);
        }

        /// <summary>
        /// Registers the library's class maps and custom wire types with the peer, once per
        /// process (registration is process-wide, and the class maps refuse a second run). It must
        /// run before anything in the process serializes one of those types, or their class maps
        /// exist already; connecting runs it at the latest.
        /// </summary>
        public static void RegisterTypes()
        {
            lock (TypesLock)
            {
                if (_typesRegistered)
                {
                    return;
                }
                TypeRegistrator.AssignHandler(new TypeRegistrationHandler());
                TypeRegistrator.RegisterSerializations();
                _typesRegistered = true;
            }
        }

        /// <summary>
        /// Leaves the server; no PeerStateChanged follows.
        /// </summary>
        public void DisconnectPeer()
        {
            if (_peer == null)
            {
                return;
            }
            var peer = _peer;
            _peer = null;
            peer.Disconnect();
        }

        public static void SendOperation(OperationCode operationCode, params ParameterPair[] parameters)
        {
            var peer = Instance._peer;
            var sent = peer != null && peer.OpCustom((byte)operationCode,
                (parameters ?? new ParameterPair[0]).ToDictionary(pair => (byte)pair.Code, pair => pair.Value), true);
            if (!sent)
            {
                Debug.LogWarning("Operation " + operationCode + " not sent: not connected.");
            }
        }

        public static void AddListener(OperationCode operationCode, OperationListener listener)
        {
            Instance.Operations.AddListener(operationCode, listener);
        }

        public static void AddListener(EventCode eventCode, EventListener listener)
        {
            Instance.Events.AddListener(eventCode, listener);
        }

        public static void RemoveListener(OperationCode operationCode, OperationListener listener)
        {
            Instance.Operations.RemoveListener(operationCode, listener);
        }

        public static void RemoveListener(EventCode eventCode, EventListener listener)
        {
            Instance.Events.RemoveListener(eventCode, listener);
        }

        /// <summary>
        /// Hands the next response of TResponse's operation to the action, then forgets it.
        /// </summary>
        public static void AddOnce<TResponse>(Action<TResponse> action) where TResponse : AOperationResponse
        {
            Action<TResponse> once = null;
            once = response =>
            {
                Instance.Operations.RemoveListener(once);
                action(response);
            };
            Instance.Operations.AddListener(once);
        }

        #region IPhotonPeerListener

        public void DebugReturn(DebugLevel level, string message)
        {
            if (level == DebugLevel.ERROR)
            {
                Debug.LogError(message);
            }
            else if (level == DebugLevel.WARNING)
            {
                Debug.LogWarning(message);
            }
            else
            {
                Debug.Log(message);
            }
        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            Operations.Trigger((OperationCode)operationResponse.OperationCode, operationResponse);
        }

        public void OnStatusChanged(StatusCode statusCode)
        {
            switch (statusCode)
            {
                case StatusCode.Connect:
                    if (PeerStateChanged != null)
                    {
                        PeerStateChanged(PeerStateValue.Connected);
                    }
                    if (Connected != null)
                    {
                        Connected();
                    }
                    SendOperation(OperationCode.EnterGame, new ParameterPair(ParameterCode.PlayerIsAdmin, _role == RoleType.GAME_MASTER));
                    break;
                case StatusCode.Disconnect:
                case StatusCode.DisconnectByServer:
                case StatusCode.ExceptionOnConnect:
                case StatusCode.Exception:
                    Debug.LogWarning("Disconnected from the game server: " + statusCode);
                    _peer = null;
                    if (PeerStateChanged != null)
                    {
                        PeerStateChanged(PeerStateValue.Disconnected);
                    }
                    break;
            }
        }

        public void OnEvent(EventData eventData)
        {
            Events.Trigger((EventCode)eventData.Code, eventData);
        }

        #endregion
    }
}
