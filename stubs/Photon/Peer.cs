// Stand-in for the Photon client library's peer (ExitGames.Client.Photon.PhotonPeer and the types
// around it), which no registry serves. It opens no socket: Connect finds the in-process server
// listening at the address (LocalServers), each operation goes to that server at once, and what
// comes back (responses, events, status changes) waits in a queue until Service() hands it to the
// listener, on the thread that calls Service(), as the real peer does.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public enum ConnectionProtocol : byte
	{
		Udp = 0,
		Tcp = 1,
	}

	public enum DebugLevel : byte
	{
		OFF = 0,
		ERROR = 1,
		WARNING = 2,
		INFO = 3,
		ALL = 5,
	}

	public enum PeerStateValue : byte
	{
		Disconnected = 0,
		Connecting = 1,
		InitializingApplication = 10,
		Connected = 3,
		Disconnecting = 4,
	}

	public enum StatusCode
	{
		Connect = 1024,
		Disconnect = 1025,
		Exception = 1026,
		ExceptionOnConnect = 1023,
		DisconnectByServer = 2041,
	}

	/// <summary>
	/// Turns an object of a registered custom type into bytes.
	/// </summary>
	public delegate byte[] SerializeMethod(object customObject);

	/// <summary>
	/// Turns the bytes of a registered custom type back into an object.
	/// </summary>
	public delegate object DeserializeMethod(byte[] serializedCustomObject);

	/// <summary>
	/// What a peer reports to: debug text, operation responses, status changes and events.
	/// </summary>
	public interface IPhotonPeerListener
	{
		void DebugReturn(DebugLevel level, string message);

		void OnOperationResponse(OperationResponse operationResponse);

		void OnStatusChanged(StatusCode statusCode);

		void OnEvent(EventData eventData);
	}

	/// <summary>
	/// A client's connection to a server.
	/// </summary>
	public class PhotonPeer
	{
		private readonly Queue<Action> _incoming = new Queue<Action>();
		private ServerPeer _connection;

		public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
		{
			Listener = listener;
			UsedProtocol = protocolType;
		}

		public IPhotonPeerListener Listener { get; private set; }

		public ConnectionProtocol UsedProtocol { get; private set; }

		public PeerStateValue PeerState { get; private set; }

		public DebugLevel DebugOut { get; set; }

		/// <summary>
		/// The address last connected to, "host:port".
		/// </summary>
		public string ServerAddress { get; private set; }

		/// <summary>
		/// Starts connecting. The result (Connect or ExceptionOnConnect) comes through Service().
		/// Returns false when the peer is not disconnected.
		/// </summary>
		public bool Connect(string serverAddress, string applicationName)
		{
			if (PeerState != PeerStateValue.Disconnected)
			{
				return false;
			}

			ServerAddress = serverAddress;
			PeerState = PeerStateValue.Connecting;
			var server = LocalServers.Find(serverAddress);
			if (server == null)
			{
				Enqueue(() =>
				{
					PeerState = PeerStateValue.Disconnected;
					Listener.OnStatusChanged(StatusCode.ExceptionOnConnect);
				});
				return true;
			}

			_connection = new ServerPeer(this, server);
			Enqueue(() =>
			{
				if (_connection == null)
				{
					return;
				}
				PeerState = PeerStateValue.Connected;
				Listener.OnStatusChanged(StatusCode.Connect);
			});
			server.OnConnect(_connection);
			return true;
		}

		/// <summary>
		/// Closes the connection; the Disconnect status comes through Service().
		/// </summary>
		public void Disconnect()
		{
			if (_connection == null)
			{
				return;
			}

			var connection = _connection;
			_connection = null;
			PeerState = PeerStateValue.Disconnecting;
			connection.Close();
			Enqueue(() =>
			{
				PeerState = PeerStateValue.Disconnected;
				Listener.OnStatusChanged(StatusCode.Disconnect);
			});
		}

		/// <summary>
		/// Sends an operation. False when not connected.
		/// </summary>
		public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
		{
			if (_connection == null || PeerState != PeerStateValue.Connected)
			{
				return false;
			}

			var request = new OperationRequest
			{
				OperationCode = customOpCode,
				Parameters = CustomTypes.Copy(customOpParameters ?? new Dictionary<byte, object>())
			};
			_connection.Receive(request);
			return true;
		}

		/// <summary>
		/// Hands everything that came in since the last call to the listener.
		/// </summary>
		public void Service()
		{
			while (true)
			{
				Action next;
				lock (_incoming)
				{
					if (_incoming.Count == 0)
					{
						return;
					}
					next = _incoming.Dequeue();
				}
				next();
			}
		}

		/// <summary>
		/// Registers a custom type: parameters of this type travel as the bytes of serializeMethod
		/// and come out of deserializeMethod. False if the type or the code is taken.
		/// </summary>
		public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
		{
			return CustomTypes.Register(customType, code, serializeMethod, constructor);
		}

		internal void Enqueue(Action action)
		{
			lock (_incoming)
			{
				_incoming.Enqueue(action);
			}
		}

		internal void FromServer(OperationResponse response)
		{
			response.Parameters = CustomTypes.Copy(response.Parameters);
			Enqueue(() => Listener.OnOperationResponse(response));
		}

		internal void FromServer(EventData eventData)
		{
			eventData.Parameters = CustomTypes.Copy(eventData.Parameters);
			Enqueue(() => Listener.OnEvent(eventData));
		}

		internal void DroppedByServer(ServerPeer connection)
		{
			Enqueue(() =>
			{
				if (_connection != connection)
				{
					return;
				}
				_connection = null;
				PeerState = PeerStateValue.Disconnected;
				Listener.OnStatusChanged(StatusCode.DisconnectByServer);
			});
		}
	}
}
