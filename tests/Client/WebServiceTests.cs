using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameServerStandIn;
using Prosper;
using Starborne.Client.Assets.Code;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.WebCore.Common.ResponseModels;
using UnityEngine;
using WebServiceStandIn;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The client's web calls (WebCoreService over the engine's WWW) against the web-service
	/// stand-in at ClientConfig.ApiUrl, frames run by the engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class WebServiceTests : IDisposable
	{
		private const string Email = "vega@example.com";
		private const string Password = "secret-1";

		private static int _nextGamePort = 6300;

		private readonly GameServer _gameServer;
		private readonly WebService _service;
		private readonly GameObject _root;
		private readonly WebCoreService _web;

		public WebServiceTests()
		{
			var gameAddress = "127.0.0.1:" + Interlocked.Increment(ref _nextGamePort);
			_gameServer = new GameServer(new World(), gameAddress);
			_gameServer.Start();
			_service = new WebService(ClientConfig.ApiUrl, gameAddress);
			_service.Start();
			_root = new GameObject("Services");
			_root.AddComponent<NetworkRelay>();
			_web = _root.AddComponent<WebCoreService>();
			EnginePlayer.Frame(0.02f);
		}

		public void Dispose()
		{
			NetworkRelay.Instance.DisconnectPeer();
			UnityEngine.Object.DestroyImmediate(_root);
			_service.Stop();
			_gameServer.Stop();
		}

		/// <summary>
		/// Runs frames until done holds; the answers come over HTTP on other threads.
		/// </summary>
		private static void FramesUntil(Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
			{
				EnginePlayer.Frame(0.02f);
				Thread.Sleep(5);
			}
			Assert.True(done());
		}

		/// <summary>
		/// Makes a call and waits for the answer on the event the client listens to.
		/// </summary>
		private static WebCoreResponse<T> Call<T>(Action<Action<WebCoreResponse<T>>> listen, Action<Action<WebCoreResponse<T>>> stopListening, Action call)
		{
			WebCoreResponse<T> answer = null;
			Action<WebCoreResponse<T>> handler = response => answer = response;
			listen(handler);
			try
			{
				call();
				FramesUntil(() => answer != null);
			}
			finally
			{
				stopListening(handler);
			}
			return answer;
		}

		private WebCoreResponse<TokenResponseModel> RegisterAndLogin(string password)
		{
			var registered = Call<UserResponseModel>(h => WebCoreService.PlayerRegistered += h, h => WebCoreService.PlayerRegistered -= h,
				() => _web.Register(Email, Password, Password));
			Assert.True(registered.IsSuccess);
			return Call<TokenResponseModel>(h => WebCoreService.LoggedIn += h, h => WebCoreService.LoggedIn -= h,
				() => _web.Login(Email, password));
		}

		[Fact]
		public void ARegisteredAccountLogsInWithItsRoles()
		{
			var loggedIn = RegisterAndLogin(Password);

			Assert.True(loggedIn.IsSuccess);
			Assert.True(_web.IsConnected);
			// The service's first account is its game master.
			Assert.Equal(new[] { RoleType.PLAYER, RoleType.GAME_MASTER }, NetworkRelay.Instance.RolesSupported);
		}
	}
}
