// Part of the Photon client stand-in (ExitGames.Client.Photon): the in-process side a PhotonPeer
// connects to instead of a socket, and the custom-type registry the peer writes parameters through.
// A server stand-in listens at an address; each peer that connects there gets a ServerPeer.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	/// <summary>
	/// A server in this process that peers can connect to.
	/// </summary>
	public interface IPeerServer
	{
		void OnConnect(ServerPeer peer);

		void OnOperationRequest(ServerPeer peer, OperationRequest request);

		void OnDisconnect(ServerPeer peer);
	}

	/// <summary>
	/// The servers listening in this process, by address ("host:port").
	/// </summary>
	public static class LocalServers
	{
		private static readonly Dictionary<string, IPeerServer> Servers = new Dictionary<string, IPeerServer>();

		public static void Listen(string address, IPeerServer server)
		{
			lock (Servers)
			{
				Servers[address] = server;
			}
		}

		public static void Stop(string address)
		{
			lock (Servers)
			{
				Servers.Remove(address);
			}
		}

		public static IPeerServer Find(string address)
		{
			lock (Servers)
			{
				IPeerServer server;
				Servers.TryGetValue(address ?? string.Empty, out server);
				return server;
			}
		}
	}

	/// <summary>
	/// The server's end of one client connection.
	/// </summary>
	public class ServerPeer
	{
		private readonly PhotonPeer _client;
		private readonly IPeerServer _server;

		internal ServerPeer(PhotonPeer client, IPeerServer server)
		{
			_client = client;
			_server = server;
			Connected = true;
		}

		public bool Connected { get; private set; }

		public void SendOperationResponse(OperationResponse response)
		{
			if (Connected)
			{
				_client.FromServer(response);
			}
		}

		public void SendEvent(EventData eventData)
		{
			if (Connected)
			{
				_client.FromServer(eventData);
			}
		}

		/// <summary>
		/// Drops the client: it sees DisconnectByServer.
		/// </summary>
		public void Disconnect()
		{
			if (!Connected)
			{
				return;
			}
			Connected = false;
			_server.OnDisconnect(this);
			_client.DroppedByServer(this);
		}

		internal void Receive(OperationRequest request)
		{
			if (Connected)
			{
				_server.OnOperationRequest(this, request);
			}
		}

		internal void Close()
		{
			if (!Connected)
			{
				return;
			}
			Connected = false;
			_server.OnDisconnect(this);
		}
	}

	/// <summary>
	/// Custom types registered with PhotonPeer.RegisterType. A parameter of a registered type (or
	/// an array or dictionary of them) crosses the connection as its serialized bytes and arrives
	/// as what the deserializer makes of them; other values cross as they are.
	/// </summary>
	internal static class CustomTypes
	{
		private class Entry
		{
			public byte Code;
			public SerializeMethod Serialize;
			public DeserializeMethod Deserialize;
		}

		private static readonly Dictionary<Type, Entry> ByType = new Dictionary<Type, Entry>();
		private static readonly Dictionary<byte, Type> ByCode = new Dictionary<byte, Type>();

		public static bool Register(Type type, byte code, SerializeMethod serialize, DeserializeMethod deserialize)
		{
			lock (ByType)
			{
				if (ByType.ContainsKey(type) || ByCode.ContainsKey(code))
				{
					return false;
				}
				ByType.Add(type, new Entry { Code = code, Serialize = serialize, Deserialize = deserialize });
				ByCode.Add(code, type);
				return true;
			}
		}

		public static Dictionary<byte, object> Copy(Dictionary<byte, object> parameters)
		{
			var copy = new Dictionary<byte, object>();
			foreach (var pair in parameters)
			{
				copy.Add(pair.Key, Write(pair.Value));
			}
			return copy;
		}

		private static Entry Find(Type type)
		{
			lock (ByType)
			{
				Entry entry;
				ByType.TryGetValue(type, out entry);
				return entry;
			}
		}

		private static object Write(object value)
		{
			if (value == null || value is string || value.GetType().IsPrimitive)
			{
				return value;
			}

			var entry = Find(value.GetType());
			if (entry != null)
			{
				return entry.Deserialize(entry.Serialize(value));
			}

			var array = value as Array;
			if (array != null && !(value is byte[]))
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (var i = 0; i < array.Length; i++)
				{
					copy.SetValue(Write(array.GetValue(i)), i);
				}
				return copy;
			}

			var dictionary = value as IDictionary;
			if (dictionary != null && value.GetType().IsGenericType)
			{
				var copy = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry pair in dictionary)
				{
					copy.Add(pair.Key, Write(pair.Value));
				}
				return copy;
			}

			return value;
		}
	}
}
