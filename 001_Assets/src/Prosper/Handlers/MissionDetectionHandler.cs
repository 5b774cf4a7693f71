/*
 * Keeps the client's set of mission hints in step with the server through the base handler's Add
 * and Remove. A full list arrives as the GetAllMissionHints operation response, and later changes
 * come as MissionHintsAdded and MissionHintsRemoved events. All three listeners are registered in
 * OnInitialized and removed in OnCleared. Each incoming batch is checked for a null array or a
 * null entry before it reaches the store, and the TriggerItems overrides pass the changes on to
 * the static HintsReceived and HintsRemoved events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper.Board;
using Prosper.GameEvents;
using Prosper.Managers;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons.Detection;
using Starborne.Commons.Networking;
using UnityEngine;

namespace Prosper.Handlers
{
    public sealed class MissionDetectionHandler : AClientHandler<MissionHint, string>, IMissionDetectionHandler
    {
        // Singleton, Do not make a constructor!
        public static MissionDetectionHandler Instance
        {
            get { return ClientServices.Get<MissionDetectionHandler>(); }
        }

        /// <summary>
        /// Both events are static, so subscribers need no instance, and each one fires with the
        /// whole batch at once.
        /// </summary>
        public static event Action<MissionHint[]> HintsReceived;
        public static event Action<MissionHint[]> HintsRemoved;

        protected override void OnInitialized()
        {
            NetworkRelay.AddListener(OperationCode.GetAllMissionHints, OnAllMissionHintsReceived);
            NetworkRelay.AddListener(EventCode.MissionHintsAdded, OnMissionHintsAdded);
            NetworkRelay.AddListener(EventCode.MissionHintsRemoved, OnMissionHintsRemoved);
        }

        protected override void OnCleared()
        {
            NetworkRelay.RemoveListener(OperationCode.GetAllMissionHints, OnAllMissionHintsReceived);
            NetworkRelay.RemoveListener(EventCode.MissionHintsAdded, OnMissionHintsAdded);
            NetworkRelay.RemoveListener(EventCode.MissionHintsRemoved, OnMissionHintsRemoved);
        }

        private void OnAllMissionHintsReceived(OperationResponse response)
        {
            // Validation throws before Add, so a batch with one null entry adds nothing at all
            // rather than adding part of the batch.
            MissionHint[] hints = response.Parameters.Get<MissionHint[]>(ParameterCode.MissionHint);

            if(hints == null)
            {
                throw new System.ArgumentException("Can't add Mission Hint(s); MissionHint array is null");
            }

            if(hints.Any(x => x == null))
            {
                throw new System.ArgumentException("Can't add Mission Hint(s); MissionHint array contains a null entry");
            }
            
            Add(hints);
        }

        /// <summary>
        /// Builds a new list on each read, so changing the returned list does not change the stored
        /// hints.
        /// </summary>
        public List<MissionHint> All
        {
            get { return GetAll().ToList(); }
        }

        public Visibility GetVisibilityOf(Player observer, Mission mission)
        {
            return Visibility.Undiscovered;
        }

        public IEnumerable<MissionHint> HintsAt(HexIndex position)
        {
            // Where is deferred, so the filter runs each time the result is enumerated and
            // reflects hints added or removed after this call.
            var all = GetAll().Where(x => x.HexesAffected.Contains(position));

            return all;
        }

        private void OnMissionHintsRemoved(EventData data)
        {
            string[] hintIds = data.Parameters.Get<string[]>(ParameterCode.MissionHintIds);

            if(hintIds == null)
            {
                throw new System.ArgumentException("Can't remove Mission Hint(s); Mission Hint ID array is null");
            }

            // Ids are resolved to stored hints first, and if any id resolves to null the whole
            // removal is refused below. For example, ids {"a","x"} that resolve to [hintA, null]
            // throw and leave hintA in place.
            var hints = hintIds.Select(x => GetById(x)).ToArray();

            if (hints.Any(x => x == null))
            {
                throw new System.ArgumentException("Can't remove Mission Hint(s); MissionHint array contains a null entry");
            }

            Remove(hints);
        }

        private void OnMissionHintsAdded(EventData data)
        {
            MissionHint[] hints = data.Parameters.Get<MissionHint[]>(ParameterCode.MissionHint);

            if (hints == null)
            {
                throw new System.ArgumentException("Can't add Mission Hint(s); MissionHint array is null");
            }

            if (hints.Any(x => x == null))
            {
                throw new System.ArgumentException("Can't add Mission Hint(s); MissionHint array contains a null entry");
            }

            Add(hints);
        }
        /// <summary>
        /// The null check skips the call when nobody has subscribed.
        /// </summary>
        protected override void TriggerItemsAdded(MissionHint[] items)
        {
            if(HintsReceived != null)
            {
                HintsReceived(items);
            }
        }

        protected override void TriggerItemsRemoved(MissionHint[] items)
        {
            if (HintsRemoved != null)
            {
                HintsRemoved(items);
            }
        }
    }
}
