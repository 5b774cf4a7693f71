using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using DarkTonic.MasterAudio;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.ClientModel;
using Prosper.Localization;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Assets.Code.Components;
using Assets.Code.ClientModel.Handlers;

namespace Assets.Code.GameStateManagement.States
{
	/// <summary>
	/// When this state is started, it will send various operations across the network to the
	/// server in order to initialze the player's game data, such as their team, board data, 
	/// and the game timers. Once that data is received,
	/// the game will load all of that data and start the game.
	/// </summary>
	public class GameState_Joining : IGameState
	{
		/// <summary>
		/// Stores the operation code and paramater code that STARTS the request
		/// </summary>
		private struct OperationDefinition
		{
		    /// <summary>
		    /// Sent to start the step.
		    /// </summary>
		    public OperationCode OperationCode { get; set; }

			/// <summary>
			/// The key whose arrival in _data marks the step as complete.
			/// </summary>
			public ParameterCode ParameterCode { get; set; }
		}

        /// <summary>
        /// Stores the data that was requested through network operations
        /// </summary>
        private Dictionary<ParameterCode, object> _data = new Dictionary<ParameterCode, object>();

        /// <summary>
        /// Determines the order of the operation sequence that will run when this state is started
        /// </summary>
        private readonly List<OperationDefinition> _operations = new List<OperationDefinition>();

        /// <summary>
        /// The callback to invoke when all data has been gathered
        /// </summary>
        private readonly Action<Dictionary<ParameterCode, object>> _callback;

        /// <summary>
        /// The running request coroutine, if any
        /// </summary>
        private Coroutine _requestRoutine;

		/// <summary>
		/// Initializes a new instance of the <see cref="GameState_Joining"/> class.
		/// </summary>
		public GameState_Joining(Action<Dictionary<ParameterCode, object>> callback)
        {
			/* Steps use following distinction. Receiving an operation request on the client is 
            * called a step
            * <summary>
            * 1. Receive the player's general information
            * 2  Receive the player's fleets position information
            * 3  Receive all the information of the players fleet (Senators, Generals)
            * 4  Receive all aspects that are connected to the players Team (MS's, Missions, Map...)
            * 5  Receive all information about the associated battles
            * 6  Receive all current Trades witch the seting up players fraction (Team) is involved
            * 7  Receive Data from the Leadertable
            * </summary>
            * 
            * The steps have to be executed in that order.
            */
            
		    /* 1 */
			_operations.Add(new OperationDefinition { OperationCode = OperationCode.RequestStartOperationData, ParameterCode = ParameterCode.PlayerData });

            /* 2 */
			_operations.Add(new OperationDefinition { OperationCode = OperationCode.RequestFormationData, ParameterCode = ParameterCode.FleetDeployData });

            /* 3 */
			_operations.Add(new OperationDefinition { OperationCode = OperationCode.RequestOwnUnitData, ParameterCode = ParameterCode.Fleet });

            /* 4 */
			_operations.Add(new OperationDefinition { OperationCode = OperationCode.RequestSpawnpackage, ParameterCode = ParameterCode.IntermediateDataPackage });
            
            /* 5 */
            _operations.Add(new OperationDefinition { OperationCode = OperationCode.RequestBattleInfo, ParameterCode = ParameterCode.Conflicts });

            /* 6 */
			_operations.Add(new OperationDefinition {OperationCode = OperationCode.RequestTradeInformation, ParameterCode = ParameterCode.Trades});

            /* 7 */
			_operations.Add(new OperationDefinition { OperationCode = OperationCode.RequestLeaderbordData, ParameterCode = ParameterCode.LeaderboardData });

			// The callback may be null. Finished checks for that.
			_callback = callback;
		}

		/// <summary>
		/// Starts the current state
		/// </summary>
		/// <param name="parameters"></param>
		public void Start(object parameters)
        {
            // Block input and show the loading screen panel
            SingletonSerializedMonoBehaviour<UI_Manager>.Instance.InputBlockingPanel.SetActive(true);
            SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ShowLoadingScreen("Requesting data...");

			// Earlier handler state is cleared before any new data is requested.
			ResetGameState();
			RequestData();
		}

		public void LoadEssentials()
		{
			MapLoader.Load();
			Localize.LoadDefault();
		    RuleSetHandler.LoadCards();
		    RuleSetHandler.LoadGameEvents();
			RuleSetHandler.LoadGameRules();
			RuleSetHandler.LoadCellContent();
			RuleSetHandler.LoadAttributeDefinitions();
			RuleSetHandler.LoadStationRules();
			RuleSetHandler.LoadBuildingRules();
			RuleSetHandler.LoadOutpostRules();
			RuleSetHandler.LoadUnitRules();
			RuleSetHandler.LoadAchievementDefinitions();
		}

		/// <summary>
		/// Resets all the game state handlers
		/// </summary>
		public void ResetGameState()
		{
			ClientServices.ClearState();
			GameStateHandler.Instance.Initialize();
		}

		/// <summary>
		/// Calls all the operations to start requesting game data
		/// </summary>
		private void RequestData()
		{
			LoadEssentials();
            // This class is not a MonoBehaviour, so the coroutine runs on the manager. It is
            // started directly rather than through the coroutine queue.
            _requestRoutine = GameStateManager.Instance.StartCoroutine(StartRequestingData());
		}

        /// <summary>
        /// Sends all of the operations, one at a time, to start the data requesting process.
        /// </summary>
        /// <returns></returns>
        private IEnumerator StartRequestingData()
        {
            yield return RequestOperationData();
            Debug.Log("StartRequestingData: Done");
            Finished();
        }

        /// <summary>
        /// Sends each request to the server for initial new data. Once the server responds with
        /// the data, this moves on to the next request.
        /// </summary>
        /// <returns></returns>
        private IEnumerator RequestOperationData()
        {
            foreach (var operationDef in _operations)
            {
                // Copied so the lambda captures this iteration's value. Older C# compilers share
                // one foreach variable across all iterations.
                var def = operationDef;
                // Listeners stay registered until Dispose, so later responses for earlier steps
                // still reach OnDataReceived.
                NetworkRelay.AddListener(operationDef.OperationCode, OnDataReceived);
                NetworkRelay.SendOperation(operationDef.OperationCode);
                // Only a successful response carrying this key ends the wait. Until one arrives,
                // the loop stays on this step.
                yield return new WaitUntil(() => _data.Any(d => d.Key == def.ParameterCode));
            }
            Debug.Log("RequestOperationData: Done");
        }

        /// <summary>
        /// Handles the listener for receiving data
        /// </summary>
        /// <param name="response"></param>
        private void OnDataReceived(OperationResponse response)
		{
			// Non-success responses are ignored, so they add nothing to _data.
			if (response.ReturnCode == (short) OperationReturnCode.Success)
			{
				foreach (var parameter in response.Parameters)
				{
					var key = (ParameterCode) parameter.Key;

					// This should never happen. So if it does, this will let you know if sloppy 
					// coding is to blame
					if (!_data.ContainsKey(key))
						_data.Add(key, parameter.Value);
					else
						throw new ArgumentException(string.Format("{0} - {1} already added: " +
						                                          "Parameter Codes should be " +
						                                          "unique during the joining process.", response.OperationCode, key));
				}
			}
		}

        /// <summary>
        /// Invokes the callback and transfers the data so all connected objects and handlers
        /// can receive the data as well.
        /// </summary>
        private void Finished()
		{
			if (_callback != null)
				_callback(new Dictionary<ParameterCode, object>(_data));
		}

        /// <summary>
        /// Removes any listeners to completed game state operations
        /// </summary>
        public void Dispose()
        {
            if (_requestRoutine != null)
            {
                GameStateManager.Instance.StopCoroutine(_requestRoutine);
                _requestRoutine = null;
            }

            // Must be emptied for the next join. Stale keys would end each wait immediately and
            // make new responses throw as duplicates.
            if (_data != null && _data.Count > 0)
                _data.Clear();

            foreach (var operation in _operations)
            {
                // Removes every step's listener, including those for steps never reached.
                NetworkRelay.RemoveListener(operation.OperationCode, OnDataReceived);
            }
        }
	}
}
