// Stand-in for the game server (a game's server is not rebuilt here): a plain server in this
// process that the Photon client stand-in connects to at its address. It keeps one Session per
// connection, hands each operation to its World for the answer, sends events (those an answer
// raises follow its response), runs the world's clock (a tick every tenth of a second, whose
// events go to every connection: all play the one player), and can drop a peer.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper;
using Starborne.Commons.Networking;

namespace GameServerStandIn
{
	/// <summary>
	/// One client's connection and how far it got: entered the game, then joined as a player.
	/// </summary>
	public class Session
	{
		public Session(ServerPeer peer)
		{
			Peer = peer;
		}

		public ServerPeer Peer { get; private set; }

		public bool Entered { get; set; }

		/// <summary>
		/// The player this connection plays, or 0 before it has one.
		/// </summary>
		public short PlayerId { get; set; }

		public bool Joined { get; set; }

		/// <summary>
		/// Whether the connection entered the game as a game master (EnterGame's PlayerIsAdmin).
		/// </summary>
		public bool GameMaster { get; set; }
	}

	/// <summary>
	/// Listens at an address for peers and answers their operations from the world.
	/// </summary>
	public class GameServer : IPeerServer
	{
		public const string DefaultAddress = "127.0.0.1:5055";

		private readonly List<Session> _sessions = new List<Session>();

		private System.Threading.Timer _clock;

		public GameServer(World world, string address = DefaultAddress)
		{
			World = world;
			Address = address;
		}

		public World World { get; private set; }

		public string Address { get; private set; }

		public IList<Session> Sessions
		{
			get
			{
				lock (_sessions)
				{
					return _sessions.ToList();
				}
			}
		}

		public void Start()
		{
			LocalServers.Listen(Address, this);
			_clock = new System.Threading.Timer(_ => Tick(), null, 100, 100);
		}

		/// <summary>
		/// One tick of the world's clock.
		/// </summary>
		private void Tick()
		{
			List<EventData> due;
			lock (World)
			{
				due = World.Tick();
			}
			foreach (var session in Sessions)
			{
				foreach (var raised in due)
				{
					session.Peer.SendEvent(raised);
				}
			}
		}

		/// <summary>
		/// Drops every peer and stops listening.
		/// </summary>
		public void Stop()
		{
			_clock?.Dispose();
			DropAll();
			LocalServers.Stop(Address);
		}

		/// <summary>
		/// Drops the session's peer: the client sees the server disconnect it.
		/// </summary>
		public void Drop(Session session)
		{
			session.Peer.Disconnect();
		}

		public void DropAll()
		{
			foreach (var session in Sessions)
			{
				Drop(session);
			}
		}

		public void SendEvent(Session session, EventCode code, Dictionary<ParameterCode, object> parameters)
		{
			session.Peer.SendEvent(new EventData
			{
				Code = (byte)code,
				Parameters = parameters.ToDictionary(pair => (byte)pair.Key, pair => pair.Value)
			});
		}

		public void OnConnect(ServerPeer peer)
		{
			lock (_sessions)
			{
				_sessions.Add(new Session(peer));
			}
		}

		public void OnDisconnect(ServerPeer peer)
		{
			lock (_sessions)
			{
				_sessions.RemoveAll(session => session.Peer == peer);
			}
		}

		public void OnOperationRequest(ServerPeer peer, OperationRequest request)
		{
			Session session;
			lock (_sessions)
			{
				session = _sessions.FirstOrDefault(s => s.Peer == peer);
			}
			if (session == null)
			{
				return;
			}

			List<Answer> answers;
			lock (World)
			{
				answers = World.Answer(session, (OperationCode)request.OperationCode, request.Parameters).ToList();
			}
			foreach (var answer in answers)
			{
				peer.SendOperationResponse(new OperationResponse
				{
					OperationCode = (byte)answer.Code,
					ReturnCode = (short)answer.ResponseCode,
					DebugMessage = answer.DebugMessage,
					Parameters = answer.Parameters.ToDictionary(pair => pair.Key, pair => pair.Value)
				});
				foreach (var raised in answer.Events)
				{
					peer.SendEvent(raised);
				}
			}
		}
	}
}
