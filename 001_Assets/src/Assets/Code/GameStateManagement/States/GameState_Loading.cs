/*
 * Runs the world-loading step that sits between receiving the server's world data and handing
 * control back through a callback. Start takes a dictionary of entity arrays keyed by
 * ParameterCode. StartLoading queues one chunked coroutine per entity kind, plus a final network
 * step, and hands them all to GameStateManager.RunCoroutines. The input-blocking panel and loading
 * screen stay up until the WorldLoadComplete response arrives. A zero return code in that response
 * also moves the camera to the capital and fires the callback. Dispose clears the dictionary and
 * removes the response listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Client.Handlers;
using Prosper.Commons.Entities;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.UI;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Client.Handlers;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Entities.Events;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;

namespace Assets.Code.GameStateManagement.States
{
    public class GameState_Loading : IGameState
    {
        /// <summary>
        /// Invoked at the end of Finished when non-null, so it does not run when the server answers
        /// with a non-zero return code.
        /// </summary>
        private readonly Action _callback;
        private Dictionary<ParameterCode, object> _data;

        public GameState_Loading(Action callback)
        {
            _callback = callback;
        }

        public void Start(object parameters)
        {
            // The cast keeps the caller's dictionary rather than a copy, so Dispose later empties
            // that same object. Every key read in StartLoading must be present, or the indexer
            // throws.
            _data = (Dictionary<ParameterCode, object>)parameters;
            StartLoading();
        }

        private void StartLoading()
        {
            UI_Manager.Instance.InputBlockingPanel.SetActive(true);
            UI_Manager.Instance.ShowLoadingScreen("Loading data...");
            var loadingCoroutines = new List<IEnumerator>();

            var players = (Player[])_data[ParameterCode.PlayersDatabase];
            loadingCoroutines.Add(ProcessObjects(players, PlayerHandler.Instance.AddRange, "Players", 50));

            var claims = (ClaimProvider[])_data[ParameterCode.ClaimsDatabase];
            loadingCoroutines.Add(ProcessObjects(claims, ClaimHandler.Instance.AddClaims, "Existing Claims", 500));
            // Players are handed to ClaimHandler a second time, queued after the existing claims,
            // in chunks of 500.
            loadingCoroutines.Add(ProcessObjects(players, ClaimHandler.Instance.OnPlayersAdded, "Dropped Claims", 500));

            var empires = (Empire[])_data[ParameterCode.EmpiresDatabase];
            loadingCoroutines.Add(ProcessObjects(empires, EmpireHandler.Instance.AddRange, "Empires", 50));

            var stations = (Station[])_data[ParameterCode.OutpostsDatabase];
            var buildings = (BuildingEvent[])_data[ParameterCode.BuildingEvents];
            // Attaches each building event to its station before the stations are queued. Single
            // throws if no station, or more than one, has the event's StationId.
            buildings.ToList().ForEach(
                buildingEvent =>
                {
                    var station = stations.Single(candidate => candidate.Id == buildingEvent.StationId);
                    station.BuildingHandler.Event = buildingEvent;
                });
            loadingCoroutines.Add(ProcessObjects(stations, StationHandler.Instance.AddStations, "Stations", 30));

            var outposts = (Outpost[])_data[ParameterCode.UnaffliatedOutposts];
            loadingCoroutines.Add(ProcessObjects(outposts, OutpostHandler.Instance.AddRange, "Outposts", 10));

            var alliances = (Alliance[])_data[ParameterCode.AlliancesDatabase];
            loadingCoroutines.Add(ProcessObjects(alliances, AllianceHandler.Instance.AddRange, "Alliances", 5));

            var fleets = (Fleet[])_data[ParameterCode.FleetsDatabase];
            loadingCoroutines.Add(ProcessObjects(fleets, FleetHandler.Instance.AddRange, "Fleets", 20));
            loadingCoroutines.Add(FetchSecondaryData());
            GameStateManager.Instance.RunCoroutines(loadingCoroutines);
        }

        private IEnumerator ProcessObjects<T>(T[] objects, Action<T[]> addAction, string processName, int chunkSize = 10)
        {
            var totalProcessed = 0;
            // Rounds up so a partial last chunk is kept: 120 players in chunks of 50 give 3 chunks
            // of 50, 50 and 20. An empty array gives 0 chunks and only the "done" message.
            var totalChunks = (int)Math.Ceiling((double)objects.Length / chunkSize);
            for (var i = 0; i < totalChunks; i++)
            {
                //Get chunk and filter out null(s).
                var itemsSkipped = i * chunkSize;
                // Nulls are dropped after slicing, so a chunk can be shorter than chunkSize and
                // the shown count can end below objects.Length.
                var chunk = objects.Skip(itemsSkipped).Take(chunkSize).Where(r => r != null).ToArray();
                totalProcessed += chunk.Length;
                UI_Manager.Instance.ShowLoadingScreen("Processing " + processName + "... " + totalProcessed + "/" + objects.Length);
                addAction(chunk);
                // Pauses the iterator after each chunk, so the loading text can refresh between
                // batches.
                yield return null;
            }
            UI_Manager.Instance.ShowLoadingScreen(processName + " done.");
        }

        private IEnumerator FetchSecondaryData()
        {
            //Last operation, yield here to wait for all coroutines to complete.
            yield return null;
            ClientServices.InitializeHandlers();

            UI_Manager.Instance.ShowLoadingScreen("Fetching secondary data...");
            // Registers the listener before sending the request, so a quick response is not
            // missed.
            NetworkRelay.AddListener(OperationCode.WorldLoadComplete, OnSecondaryDataReceived);
            NetworkRelay.SendOperation(OperationCode.WorldLoadComplete);
        }

        private void OnSecondaryDataReceived(OperationResponse response)
        {
            if (response.ReturnCode == 0)
            {
                Finished();
            }
            // Runs for any return code, so a failed load still hides the screen and unblocks
            // input, but skips Finished and the callback.
            UI_Manager.Instance.HideLoadingScreen();
            UI_Manager.Instance.InputBlockingPanel.SetActive(false);
        }

        private void Finished()
        {
            // The camera move, station selection, help panel and pack requests need both the
            // player's empire and its capital; the callback fires either way.
            var empire = EmpireManager.RuledBy(Player.Me);
            //Initialize camera to capital.
            if (empire != null && empire.Capital != null)
            {
                RtsCameraControl.Instance.GoToStation(empire.Capital);
                CellSelectionHandler.Instance.SelectStation(0);

                //If the player hasn't logged in before, they've never seen the tutorial.
                if (Player.Me.TimeLastLoggedOff == DateTime.MinValue)
                {
                    var helpPanel = UI_PanelManager.Instance.Show<HelpPanel>();
                    // Unity's object truth check skips Setup when no panel came back.
                    if (helpPanel)
                    {
                        helpPanel.GetComponent<HelpPanelPresenter>().Setup();
                    }
                }

                GlobalInventoryHandler.Instance.RequestCommanderPackUsed();
                WebCoreService.Instance.GetPacksAvailable();
            }
            if (_callback != null)
            {
                _callback();
            }
        }

        public void Dispose()
        {
            if (_data != null && _data.Count > 0)
            {
                _data.Clear();
            }
            NetworkRelay.RemoveListener(OperationCode.WorldLoadComplete, OnSecondaryDataReceived);
        }
    }
}
