/*
 * Drives the client's top-level flow as a persistent singleton. It keeps one IGameState object per
 * GameState value and switches between them with SetState, which disposes the current state before
 * starting the next. Scene changes pick the entry state, Login or Joining. The Joining state's
 * callback moves to Loading with the received data, and Loading's callback moves to Playing and
 * raises InitComplete. A network disconnect outside Login stops queued coroutines and switches to
 * Disconnected. It also forwards coroutines to a queue, blocks input while the window is
 * unfocused, toggles a photographic mode and loads the map, localization and rule sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.UI_Resources.UI_Scripts;
using DarkTonic.MasterAudio;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.ClientModel;
using Prosper.Localization;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Code.Components;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Renderers;
using Assets.Code.ClientModel.Handlers;
using Assets.Code.GameStateManagement.States;
using Random = UnityEngine.Random;

namespace Assets.Code.GameStateManagement
{
	public class GameStateManager : SingletonMonoBehaviour<GameStateManager>
	{
		/// <summary>
		/// The game state that will get loaded when this class is initialized
		/// </summary>
		public GameState StartingGameState;

		/// <summary>
		/// Indicates if the application is in photographic mode
		/// </summary>
		private bool _isInPhotographicMode;

		/// <summary>
		/// The current game state
		/// </summary>
		public GameState GameState { get; private set; }

	    /// <summary>
	    /// Manages the coroutines for this class
	    /// </summary>
	    private CoroutineQueue _coroutineQueue;

	    /// <summary>
	    /// A list of the game states that are available for the application
	    /// </summary>
	    private readonly Dictionary<GameState, IGameState> _gameStates = new Dictionary<GameState, IGameState>();

		/// <summary>
	    /// Occurs when init is completed
	    /// </summary>
	    public static event Action InitComplete;

		protected void Awake()
		{
			// DontDestroyOnLoad keeps this object alive across scene loads, along with its static
			// event subscriptions, until OnDestroy removes them.
			DontDestroyOnLoad(gameObject);
			SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
			NetworkRelay.PeerStateChanged += NetworkRelay_PeerStateChanged;
			// Coroutines handed to the queue are started through this object's StartCoroutine.
			_coroutineQueue = new CoroutineQueue(1, StartCoroutine);
		}

		private void OnApplicationFocus(bool focusStatus)
		{
			// Only in the Game scene: losing focus shows the blocking panel, blocks the board
			// raycaster and disables every BaseRaycaster found; regaining focus reverses all
			// three.
			if (SceneManager.GetActiveScene().name.Equals("Game"))
			{
				SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ToggleInputBlockingPanel(!focusStatus);
				BoardRaycaster.Blocked = !focusStatus;

				foreach (var raycaster in FindObjectsOfType<BaseRaycaster>())
				{
					raycaster.enabled = focusStatus;
				}
			}
		}

		private void SceneManagerOnActiveSceneChanged(Scene oldScene, Scene newScene)
		{
			// Every scene change wipes client state before a state is chosen; scenes other than
			// Login and Game only get the wipe.
			ClientServices.ClearState();

			if (newScene.name.Equals("Login"))
			{
				SetState(GameState.Login);
				MasterAudio.StartPlaylist("LoginScenePlaylist");
			}
			else if (newScene.name.Equals("Game"))
			{
				SetState(GameState.Joining);
				MasterAudio.StartPlaylist("GameScenePlaylist");
			}
		}

		public void ChangeScenes(string nextSceneName, bool unloadPrevious = true)
		{
			SingletonMonoBehaviour<SceneManagement>.Instance.Load(nextSceneName, unloadPrevious, null);
		}

		public void LeaveGame()
		{
			SingletonSerializedMonoBehaviour<UI_Manager>.Instance.InputBlockingPanel.SetActive(true);
			SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ShowLoadingScreen(string.Empty);
			ClientServices.ClearState();

			// The completion callback restores the UI only while the web core is still connected;
			// otherwise the blocking panel and loading screen stay up.
			SingletonMonoBehaviour<SceneManagement>.Instance.Load("Login", true, () =>
			{
				if (SingletonMonoBehaviour<WebCoreService>.Instance.IsConnected)
				{
					SingletonMonoBehaviour<UI_PanelManager>.Instance.ShowServerListPanel();
					SingletonSerializedMonoBehaviour<UI_Manager>.Instance.InputBlockingPanel.SetActive(false);
					SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideLoadingScreen();
					MainMenu.Instance.SetupServerListPanelButtons();
				}
			});
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			ClientServices.ClearState();
			// The static events would otherwise keep referencing this destroyed object.
			NetworkRelay.PeerStateChanged -= NetworkRelay_PeerStateChanged;
			SceneManager.activeSceneChanged -= SceneManagerOnActiveSceneChanged;
		}

		protected void Start()
		{
			// All states must be registered before the first SetState, because SetState looks up
			// both the outgoing and the incoming value in the dictionary and throws
			// KeyNotFoundException for an unregistered one.
			_gameStates.Add(GameState.Login, new GameState_Login());
			_gameStates.Add(GameState.Joining, new GameState_Joining(OnJoinComplete));
			_gameStates.Add(GameState.Loading, new GameState_Loading(OnLoadingComplete));
			_gameStates.Add(GameState.Playing, new GameState_Playing());
			_gameStates.Add(GameState.Disconnected, new GameState_Disconnected());

			SetState(StartingGameState);
		}

		/// <summary>
		/// Disposes the current game state and starts the given one
		/// </summary>
		public void SetState(GameState state, object parameters = null)
		{
			// A request for the already active state is ignored, so a state is never restarted in
			// place.
			if (GameState == state)
				return;

			// The outgoing state is disposed before the new one starts, so its cleanup, such as
			// Joining stopping its request coroutine and removing its listeners, finishes first.
			_gameStates[GameState].Dispose();
			GameState = state;
			_gameStates[GameState].Start(parameters);
		}

		public void RunCoroutines(List<IEnumerator> coroutines)
		{
			for (var i = 0; i < coroutines.Count; i++)
			{
				_coroutineQueue.Run(coroutines[i]);
			}
		}

		public void StopCoroutineQueue()
		{
			// The whole queue is drained and each dequeued coroutine is stopped, leaving the queue
			// empty.
			while (_coroutineQueue.Queue.Count > 0)
			{
				var coroutine = _coroutineQueue.Queue.Dequeue();
				StopCoroutine(coroutine);
			}
		}

		public void TogglePhotographicMode()
		{
			// Each call flips the mode. Entering it hides the map generator, sets every canvas's
			// planeDistance to -1, switches the display to the war map in standard mode and tells
			// the camera to use photographic mode. Leaving it reverses these and sets
			// planeDistance back to 1.
			_isInPhotographicMode = !_isInPhotographicMode;

			if (_isInPhotographicMode)
			{
				SingletonSerializedMonoBehaviour<MapGenerator>.Instance.gameObject.SetActive(false);

				var canvases = FindObjectsOfType<Canvas>();
				foreach (var canvas in canvases)
				{
					canvas.planeDistance = -1f;
				}

				SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance.ChangeState(DisplayLayerType.WarMapLayer, DisplayModeType.StandardMode);
				SingletonMonoBehaviour<RtsCameraControl>.Instance.TogglePhotographicMode(true);
			}
			else
			{
				SingletonSerializedMonoBehaviour<MapGenerator>.Instance.gameObject.SetActive(true);
				// ForceUpdateAll runs right after the map generator is reactivated, so it works on
				// an active object.
				SingletonSerializedMonoBehaviour<MapGenerator>.Instance.ForceUpdateAll();

				var canvases = FindObjectsOfType<Canvas>();
				foreach (var canvas in canvases)
				{
					canvas.planeDistance = 1f;
				}

				SingletonMonoBehaviour<RtsCameraControl>.Instance.TogglePhotographicMode(false);
			}
		}

		private void NetworkRelay_PeerStateChanged(PeerStateValue status)
		{
			// Peer state changes are ignored while on the login screen.
			if (GameState == GameState.Login)
				return;

			// The UI_Manager test uses Unity's object-to-bool conversion, so the branch is skipped
			// when no live UI manager exists.
			if (status == PeerStateValue.Disconnected && SingletonSerializedMonoBehaviour<UI_Manager>.Instance)
			{
				StopCoroutineQueue();
				SetState(GameState.Disconnected);
				SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideLoadingScreen();
			}
		}

		/// <summary>
		/// The data is a copy made by the Joining state, so it survives that state's Dispose
		/// clearing its own dictionary during this SetState.
		/// </summary>
		private void OnJoinComplete(Dictionary<ParameterCode, object> data)
		{
			SetState(GameState.Loading, data);
		}

		private void OnLoadingComplete()
		{
			SetState(GameState.Playing);

			// InitComplete fires after Playing has started, so subscribers already see GameState
			// as Playing.
			if (InitComplete != null)
				InitComplete();
		}

		public static void LoadEssentials(string path = null)
		{
			// A null path falls back to MapLoader's parameterless Load.
			if (path == null)
				MapLoader.Load();
			else
				MapLoader.Load(path);

			Localize.LoadDefault();
			RuleSetHandler.LoadGameEvents();
			RuleSetHandler.LoadCards();
			RuleSetHandler.LoadGameRules();
			RuleSetHandler.LoadCellContent();
			RuleSetHandler.LoadAttributeDefinitions();
			RuleSetHandler.LoadStationRules();
			RuleSetHandler.LoadBuildingRules();
			RuleSetHandler.LoadOutpostRules();
			RuleSetHandler.LoadUnitRules();
			RuleSetHandler.LoadAchievementDefinitions();
		}
	}
}
