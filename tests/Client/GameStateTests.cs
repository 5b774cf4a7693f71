using System;
using System.Linq;
using Assets.Code;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts;
using Prosper;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Client.Handlers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The client's start: the boot scene's persistent roots, as the start program creates them,
	/// run by engine frames.
	/// </summary>
	[Collection("Engine")]
	public class GameStateTests : IDisposable
	{
		private readonly GameObject[] _roots;

		public GameStateTests()
		{
			EnginePlayer.SceneBuilders["Login"] = () =>
			{
				new GameObject("UI_PanelManager").AddComponent<UI_PanelManager>();
				new GameObject("UI_ScenePanels").AddComponent<UI_ScenePanels>();
			};
			_roots = new[]
			{
				new GameObject("NetworkRelay", typeof(NetworkRelay)),
				new GameObject("WebCoreService", typeof(WebCoreService)),
				new GameObject("JsonFileHandler", typeof(JsonFileHandler)),
				new GameObject("AssetBundleLoader", typeof(AssetBundleLoader)),
				new GameObject("GameStateManager", typeof(GameStateManager)),
				new GameObject("SceneManagement", typeof(SceneManagement)),
			};
		}

		public void Dispose()
		{
			EnginePlayer.SceneBuilders.Remove("Login");
			foreach (var root in _roots.Reverse())
				UnityEngine.Object.DestroyImmediate(root);
			// The login scene goes too, so a later start loads its own.
			var login = SceneManager.GetSceneByName("Login");
			if (login.IsValid())
				SceneManager.UnloadSceneAsync(login);
			EnginePlayer.Frame(0.02f);
		}

		[Fact]
		public void LaunchLoadsTheLoginSceneAndStaysInStateLogin()
		{
			for (var i = 0; i < 5; i++)
				EnginePlayer.Frame(0.02f);

			Assert.Equal("Login", SceneManager.GetActiveScene().name);
			Assert.Equal(GameState.Login, GameStateManager.Instance.GameState);
		}
	}
}
