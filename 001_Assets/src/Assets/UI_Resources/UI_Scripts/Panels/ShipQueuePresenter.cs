/*
 * Keeps a ShipQueuePanel in step with one station's production queue. Setup tears down all rows
 * and rebuilds them from the station's queue. It runs again whenever StationHandler reports a
 * production change on that same station, or when the server answers a produce or cancel operation
 * with OK. Each LateUpdate advances the progress of the rows that hold a real request. Event and
 * network subscriptions are added in OnEnable and removed in OnDisable, so a disabled presenter
 * reacts to none of them.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.UI_Resources.UI_Scripts.Panels;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Entities.Stations;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons;
using Starborne.Commons.ClientObjects.Requests;
using Starborne.Commons.Networking;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class ShipQueuePresenter : Presenter<ShipQueuePanel>
    {
        private const string _remainingSlotTextFormat = "{0} Slots Remaining";
        private List<ShipQueueItem> _queueItems;
        private Station _station;

        /// <summary>
        /// Setup needs OnEnable to have run first, because OnEnable creates _queueItems. With
        /// ShowEmptySlots the row count is the PRODUCTION_QUEUE_SIZE stat, and empty rows pad out
        /// the queue; otherwise there is one row per queued request.
        /// </summary>
        public void Setup(Station station)
        {
            _station = station;

            _queueItems.Clear();
            View.Clear();

            int slots = (int)station.Stats[Attrib.PRODUCTION_QUEUE_SIZE];
            UnitProductionRequest[] productionEvents = _station.Garrison.ProductionQueue.ToArray();

            int count = View.ShowEmptySlots ? slots : productionEvents.Length;

            for (int i = 0; i < count; i++)
            {
                UnitProductionRequest productionEvent = null;
                var item = View.CreateQueueItem().GetComponent<ShipQueueItem>();
                if (i < productionEvents.Length)
                {
                    productionEvent = productionEvents[i];
                    // Only rows that hold a request are tracked, so LateUpdate never updates an
                    // empty slot.
                    _queueItems.Add(item);
                }
                item.Setup(productionEvent);
            }

            // The text appears only when empty slots are hidden and the queue is not full: 5 slots
            // with 2 queued shows "3 Slots Remaining".
            View.RemainingSlots.text = ((View.ShowEmptySlots || productionEvents.Length >= slots) ? string.Empty : string.Format(_remainingSlotTextFormat, slots - productionEvents.Length));
        }

        #region MONOBEHAVIOUR

        protected void OnEnable()
        {
            // A fresh list is made on each enable; the rows it held before were cleared by the
            // last Setup or will be by the next.
            _queueItems = new List<ShipQueueItem>();
            StationHandler.UnitProductionAdded += ProductionChanged;
            StationHandler.UnitProductionStarted += ProductionChanged;
            StationHandler.UnitProductionComplete += ProductionChanged;
            StationHandler.UnitProductionCancelled += ProductionChanged;
            NetworkRelay.AddListener(OperationCode.UNIT_PRODUCE, OnProduce);
            NetworkRelay.AddListener(OperationCode.UNIT_PRODUCTION_CANCEL, OnCancel);
        }

        protected void OnDisable()
        {
            StationHandler.UnitProductionAdded -= ProductionChanged;
            StationHandler.UnitProductionStarted -= ProductionChanged;
            StationHandler.UnitProductionComplete -= ProductionChanged;
            StationHandler.UnitProductionCancelled -= ProductionChanged;
            NetworkRelay.RemoveListener(OperationCode.UNIT_PRODUCE, OnProduce);
            NetworkRelay.RemoveListener(OperationCode.UNIT_PRODUCTION_CANCEL, OnCancel);
        }

        protected void LateUpdate()
        {
            foreach(ShipQueueItem queueItem in _queueItems)
            {
                queueItem.UpdateProgress();
            }
        }
        #endregion

        #region UTIL
        private void ProductionChanged(Station station, UnitProductionRequest production)
        {
            // Stations are compared by reference, so changes at any other station are ignored.
            if (station == _station)
            {
                Setup(_station);
                return;
            }
        }

        private void OnProduce(OperationResponse response)
        {
            // A successful produce rebuilds the list whichever station it was for, because the
            // response is not checked against _station.
            if (response.ReturnCode == ErrorCode.OK)
            {
                Setup(_station);
            }
        }

        private void OnCancel(OperationResponse response)
        {
            if (response.ReturnCode == ErrorCode.OK)
            {
                Setup(_station);
            }
        }
        #endregion
    }
}
