/*
 * Presents the fleet management panel. Setup clears the view, fills its list from the local
 * player's fleets, refreshes the fleet-count label and the per-unit-type summary, and can then
 * expand one chosen fleet. The fleet-count label is also refreshed whenever FleetHandler reports
 * fleets added or removed, through subscriptions made in Start and dropped in OnDestroy. The view
 * component is looked up on first access and then cached.
 */
using Prosper;
using System;
using System.Linq;
using DravaRix;
using Starborne.Client.Handlers;
using Starborne.GameRules.Units;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class FleetManagementPresenter : MonoBehaviour
    {
        private FleetManagementPanel _view;
        public FleetManagementPanel View
        {
            // GetComponent runs only while the cached field is null, so the panel must sit on the
            // same GameObject as this presenter.
            get { return _view ?? (_view = GetComponent<FleetManagementPanel>()); }
        }

        protected void Start()
        {
            // Both events go to the array-taking overload, which ignores the array and recomputes
            // everything from PlayerManager.Me.
            FleetHandler.FleetsAdded += UpdateFleetPool;
            FleetHandler.FleetsRemoved += UpdateFleetPool;
        }

        protected void OnDestroy()
        {
            FleetHandler.FleetsAdded -= UpdateFleetPool;
            FleetHandler.FleetsRemoved -= UpdateFleetPool;
        }

        public void Setup(Fleet toExpand=null)
        {
            View.Clear();

            var fleetSource = PlayerManager.Me.Fleets;
            // The list has to be initialized before ExpandAndFocusFleet runs, because that method
            // searches View.ListView.Items.
            View.ListView.Initialize(fleetSource);

            UpdateFleetPool();
            UpdateSummary();
            ExpandAndFocusFleet(toExpand);
        }

        private void ExpandAndFocusFleet(Fleet toExpand)
        {
            if (toExpand == null) return;

            // Fleets are matched by Id, not by reference, so a different Fleet instance that
            // carries the same Id still finds its item.
            var toggleFleetItem = View.ListView.Items.FirstOrDefault(item => item.Fleet.Id == toExpand.Id);
            
            if (toggleFleetItem == null)
            {
                Debug.LogError($"Could not expand fleet {toExpand}");
                return;
            }
            
            // This opens the extra content, closes the details and moves the item to the top of
            // its container.
            toggleFleetItem.ExtraContentToggle(true);
            toggleFleetItem.DetailsContentToggle(false);
            toggleFleetItem.gameObject.transform.SetAsFirstSibling();
        }

        private void UpdateFleetPool(Fleet[] fleets) => UpdateFleetPool();
        private void UpdateFleetPool()
        {
            var me = PlayerManager.Me;

            // Without an empire there is no cap to compare against, so the label keeps whatever
            // text it had.
            if (me.Empire == null) return;

            var fleetCount = me.Fleets.Count();
            var fleetLimit = me.Empire.GetFleetCap();
            var isOverFleetLimit = me.Empire.IsOverFleetCap();
            
            // The localized format gets the count as {0} and the cap as {1}, for example 7 and 5.
            // DefNeg is passed whether the count is within the cap.
            var fleetCountText = UI_Manager.DefNeg(!isOverFleetLimit, string.Format("navy_fleetCount".Loc(), fleetCount, fleetLimit));
            
            if (isOverFleetLimit)
            {
                var tooltip = $"{"navy_fleetCount_maxFleetCountExceeded".Loc()}\n{"navy_fleetCount_maxFleetCountExceeded_details".Loc()}";
                fleetCountText = UI_Manager.AddTooltip(fleetCountText, tooltip);
            }
         
            View.FleetPoolText.text = fleetCountText;
        }

        void UpdateSummary()
        {
            View.ClearSummary();
            // One summary item is made for each UnitType whose size is not UnitSize.None, in the
            // order EnumHelper returns them.
            var allTypes = EnumHelper.GetValues<UnitType>().Where(t => XUnitType.Size(t) != UnitSize.None);
            foreach (var type in allTypes)
            {
                var go = View.CreateSummarItem();
                var summaryItem = go.GetComponent<FM_FleetSummaryItem>();

                summaryItem.Set(type);
            }
        }
    }
}
