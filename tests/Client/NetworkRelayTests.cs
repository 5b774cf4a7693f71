using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using GameServerStandIn;
using Prosper;
using Prosper.ClientModel.Handlers;
using Prosper.Entities.Stations;
using Starborne.Commons.ClientObjects.Players;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Responses.Operations;
using Starborne.WebCore.Common.ResponseModels;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The client's connection to the game server (NetworkRelay) against the game-server stand-in,
	/// frames run by the engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class NetworkRelayTests : IDisposable
	{
		private static int _nextPort = 6100;

		private readonly World _world = new World();
		private readonly GameServer _server;
		private readonly ServerModel _serverModel;
		private readonly GameObject _root;
		private readonly NetworkRelay _relay;

		public NetworkRelayTests()
		{
			var port = System.Threading.Interlocked.Increment(ref _nextPort);
			_server = new GameServer(_world, "127.0.0.1:" + port);
			_server.Start();
			_serverModel = new ServerModel { IpAddress = "127.0.0.1", Port = port, ServerName = "Test", ServerStatus = ServerStatus.Online };
			_root = new GameObject("NetworkRelay");
			_relay = _root.AddComponent<NetworkRelay>();
		}

		public void Dispose()
		{
			_relay.DisconnectPeer();
			UnityEngine.Object.DestroyImmediate(_root);
			_server.Stop();
		}

		private static void Frames(int count = 3)
		{
			for (var i = 0; i < count; i++)
			{
				EnginePlayer.Frame(0.02f);
			}
		}

		private EnterGameResponse Enter()
		{
			EnterGameResponse entered = null;
			NetworkRelay.AddOnce<EnterGameResponse>(response => entered = response);
			NetworkRelay.Instance.StartConnectionProcess(_serverModel, RoleType.PLAYER);
			Frames();
			return entered;
		}

		[Fact]
		public void EnteringWithoutACommanderOffersZonesAndAvatarsToCreateOne()
		{
			var entered = Enter();

			Assert.Equal(ResponseCode.CreatePlayer, entered.ResponseCode);
			Assert.Equal(2, entered.SectorInfo.Zones.Length);
			Assert.Equal(new[] { "avatar_01", "avatar_02" }, entered.GetAssetIdsByGroupId()["default"]);
		}

		[Fact]
		public void CreatingACommanderThenJoiningGivesTheClientItsPlayerIdAndPreferences()
		{
			var returnCodes = new List<short>();
			OperationResponse joined = null;
			_world.AddCommander("Deneb");
			Enter();
			NetworkRelay.AddListener(OperationCode.AddPlayer, response => returnCodes.Add(response.ReturnCode));
			NetworkRelay.AddListener(OperationCode.JoinGame, response => joined = response);
			// The server list answers an OK EnterGame with JoinGame, as ServerListPanelPresenter does.
			NetworkRelay.Instance.Operations.AddListener<EnterGameResponse>(response =>
			{
				if (response.ResponseCode == ResponseCode.OK)
				{
					NetworkRelay.SendOperation(OperationCode.JoinGame);
				}
			});

			NetworkRelay.SendOperation(OperationCode.AddPlayer,
				new ParameterPair(ParameterCode.DisplayName, "Deneb"),
				new ParameterPair(ParameterCode.ZoneId, 1),
				new ParameterPair(ParameterCode.ProfileImageId, "avatar_02"));
			Frames();
			NetworkRelay.SendOperation(OperationCode.AddPlayer,
				new ParameterPair(ParameterCode.DisplayName, "Vega"),
				new ParameterPair(ParameterCode.ZoneId, 1),
				new ParameterPair(ParameterCode.ProfileImageId, "avatar_02"));
			Frames();
			// CreatePlayerPanel leaves the creation screen once the commander exists.
			NetworkRelay.SendOperation(OperationCode.LeaveStation);
			Frames();

			Assert.Equal(new[] { ReturnCode.PlayerNameTaken, ReturnCode.Ok }, returnCodes);
			Assert.Equal(0, joined.ReturnCode);
			Assert.Equal(World.PlayerId, (short)joined.Parameters.Get(ParameterCode.MY_PLAYER_ID));
			Assert.Equal(World.PlayerId, joined.Parameters.Get<PlayerPreferences>(ParameterCode.PLAYER_PREFERENCES_PARAM).PlayerId);
		}

		[Fact]
		public void AOnceListenerHearsOnlyTheNextResponse()
		{
			_world.CreatePlayer("Vega");
			Enter();
			var heard = 0;
			NetworkRelay.AddOnce<GetAvatarImagesPermittedResponse>(response => heard++);

			NetworkRelay.SendOperation(OperationCode.GetAvatarImagesPermitted);
			NetworkRelay.SendOperation(OperationCode.GetAvatarImagesPermitted);
			Frames();

			Assert.Equal(1, heard);
		}

		[Fact]
		public void ADroppedPeerIsReportedButALeaveTheClientAsksForIsNot()
		{
			_world.CreatePlayer("Vega");
			var states = new List<PeerStateValue>();
			Action<PeerStateValue> record = state => states.Add(state);
			NetworkRelay.PeerStateChanged += record;
			try
			{
				Enter();
				_server.DropAll();
				Frames();
				Enter();
				NetworkRelay.Instance.DisconnectPeer();
				Frames();
			}
			finally
			{
				NetworkRelay.PeerStateChanged -= record;
			}

			Assert.Equal(new[] { PeerStateValue.Connected, PeerStateValue.Disconnected, PeerStateValue.Connected }, states);
		}

		[Fact]
		public void AParameterOfARegisteredTypeCrossesAsItsSerializedCopy()
		{
			new TypeRegistrationHandler().RegisterValueType<Marker>(
				marker => BitConverter.GetBytes(((Marker)marker).Value),
				bytes => new Marker { Value = BitConverter.ToInt32(bytes, 0) + 1 },
				250);
			_world.CreatePlayer("Vega");
			Enter();
			var sent = new Marker { Value = 41 };
			Marker received = null;
			NetworkRelay.AddListener(EventCode.DataUpdate, eventData => received = (Marker)eventData.Parameters.Get(ParameterCode.Formation));

			_server.SendEvent(_server.Sessions.Single(), EventCode.DataUpdate, new Dictionary<ParameterCode, object> { { ParameterCode.Formation, sent } });
			Frames();

			Assert.NotSame(sent, received);
			Assert.Equal(42, received.Value);
		}

		[Fact]
		public void AStationTheServerSendsArrivesAsACopyDecodedThroughItsRegisteredType()
		{
			_world.CreatePlayer("Vega");
			_world.StationPosition = new HexIndex(2, 1);
			Enter();
			var sent = _world.NewStation();
			Station received = null;
			NetworkRelay.AddListener(EventCode.DataUpdate, eventData => received = (Station)eventData.Parameters.Get(ParameterCode.Station));

			_server.SendEvent(_server.Sessions.Single(), EventCode.DataUpdate, new Dictionary<ParameterCode, object> { { ParameterCode.Station, sent } });
			Frames();

			Assert.NotSame(sent, received);
			Assert.Equal(new object[] { World.StationId, World.EmpireId, sent.Name, new HexIndex(2, 1), 5000d },
				new object[] { received.Id, received.EmpireId, received.Name, received.Position, received.ResourceHandler.ResourcesLastUpdated[ResourceType.Metal] });
		}

		private class Marker
		{
			public int Value;
		}
	}
}
