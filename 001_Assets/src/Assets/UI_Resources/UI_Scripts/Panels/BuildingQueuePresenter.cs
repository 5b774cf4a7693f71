/*
 * Fills the BuildingQueuePanel with one BuildingQueueItem for each queued construction request,
 * plus empty slots up to the station's queue size when the view shows empty slots, and writes the
 * remaining-slot text. The whole list is rebuilt whenever StationHandler reports a change to this
 * station's queue. Each frame, only the items that hold a request refresh their progress. Setup
 * must be called with a station before UpdateRemainingSlots is called with no arguments.
 */
using Assets.Code.Components.Interface;
using Prosper;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.GamePieces.Structures.Buildings;
using Starborne.Client.Handlers;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
	public class BuildingQueuePresenter : Presenter<BuildingQueuePanel>
	{
		private const string _remainingSlotTextFormat = "{0} Slot{1} Remaining";
		private const string _noAvailableSlots = "No Available Slots";

		private Station _station;
		private List<BuildingQueueItem> _queueItems;

		protected void OnEnable()
		{
			// The list is created here, so Setup must not run before the component is first
			// enabled.
			_queueItems = new List<BuildingQueueItem>();
			StationHandler.StationConstructionQueueModified += OnStationConstructionQueueModified;
		}

		protected void OnDisable()
		{
			StationHandler.StationConstructionQueueModified -= OnStationConstructionQueueModified;
		}

		protected void Update()
		{
			// Empty slots are never added to this list, so they are not refreshed.
			foreach (var queueItem in _queueItems)
				queueItem.UpdateProgress();
		}

		public void Setup(Station station)
		{
			_station = station;

			_queueItems.Clear();
			View.Clear();

			// The queue size stat is cast to int, which truncates any fraction.
			var buildingQueueLevel = (int)station.Stats[Attrib.mStationConstructionQueue];
			var existingBuildQueue = _station.BuildingHandler.ConstructionQueue.ToArray();
			// With ShowEmptySlots, the stat sets the item count, and requests past that count get
			// no item. Example: stat 3 and two requests give two filled slots and one empty slot.
			var numItems = View.ShowEmptySlots ? buildingQueueLevel : existingBuildQueue.Length;

			for (var i = 0; i < numItems; i++)
			{
				ConstructionRequest buildRequest = null;
				var queueItem = View.CreateQueueItem().GetComponent<BuildingQueueItem>();
				if (i < existingBuildQueue.Length)
				{
					buildRequest = existingBuildQueue[i];
					_queueItems.Add(queueItem);
				}
				queueItem.Setup(buildRequest);
			}

			if(View.ScaleDownEmptyQueueContainer)
            {
				var rt = View.transform.parent.GetComponent<RectTransform>();
				float height = existingBuildQueue.Any() ? View.HeightWithItems : View.HeightWithoutItems;
				rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
			}

			UpdateRemainingSlots(buildingQueueLevel, existingBuildQueue.Length);
		}

		public void UpdateRemainingSlots()
		{
			var existingBuildQueue = _station.BuildingHandler.ConstructionQueue.ToArray();
			var buildingQueueLevel = (int)_station.Stats[Attrib.mStationConstructionQueue];
			UpdateRemainingSlots(buildingQueueLevel, existingBuildQueue.Length);
		}

		private void UpdateRemainingSlots(int maxQueue, int numCurrentEvents)
		{
			// Example: max 3 with 1 request gives "2 Slots Remaining", and with 2 requests gives
			// "1 Slot Remaining". Whenever ShowEmptySlots is on, the text reads "No Available
			// Slots".
			View.RemainingSlots.text = View.ShowEmptySlots || numCurrentEvents >= maxQueue ? _noAvailableSlots : string.Format(_remainingSlotTextFormat, maxQueue - numCurrentEvents, maxQueue - numCurrentEvents > 1 ? "s" : string.Empty);
		}

		private void OnStationConstructionQueueModified(Station station)
		{
			// Changes to other stations are ignored; a change to this one rebuilds every item.
			if (_station == station)
			{
				Setup(_station);
			}
		}
	}
}
