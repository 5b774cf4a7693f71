/*
 * Keeps the garrison list of one board cell's station up to date. Setup stores the cell and
 * rebuilds the list, and three station events, subscribed while the component is enabled, trigger
 * the same rebuild. A rebuild clears the old rows, writes the summed stats of all units into the
 * totals label, shows the empty-state label when there are no units, and creates one GarrisonItem
 * row per unit.
 */
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;
using Starborne.Client.Handlers;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class GarrisonPanelPresenter : MonoBehaviour
    {
        private GarrisonPanel _view;
        public GarrisonPanel View
        {
            // Resolved lazily from the same GameObject on first access and then cached in _view.
            get { return _view ?? (_view = GetComponent<GarrisonPanel>()); }
        }

        private Cell _cell;

        private void OnEnable()
        {
            // These subscriptions are paired with the removals in OnDisable, so a disabled panel
            // receives no rebuild calls.
            StationHandler.UnitProductionDelivered += StationHandler_UnitProductionDelivered;
            StationHandler.UnitProductionComplete += StationHandler_UnitProductionComplete;
            StationHandler.StationGarrisonChanged += StationHandler_StationGarrisonChanged;
        }

        private void OnDisable()
        {
            StationHandler.UnitProductionDelivered -= StationHandler_UnitProductionDelivered;
            StationHandler.UnitProductionComplete -= StationHandler_UnitProductionComplete;
            StationHandler.StationGarrisonChanged -= StationHandler_StationGarrisonChanged;
        }

        public void Setup(Cell cell)
        {
            _cell = cell;
            SetupGarrisons();
        }

        private void SetupGarrisons()
        {
            View.Clear();

            var station = _cell.Station;
            var garr = station.Garrison.AllUnits;
            // The units are copied to an array once, so the totals and the rows are built from the
            // same snapshot.
            var garrisons = garr.ToArray();

            View.TotalGarrisonStatsLabel.text = GetTotalStatString(garrisons);

            // _view is read directly here; it has already been set by the View getter in the lines
            // above, so this line must stay after them.
            _view.GarrisonIsEmptyLabel.gameObject.SetActive(garrisons.Any() == false);

            foreach (var g in garrisons)
            {
                var gi = View.CreateGarrisonItem();
                gi.Setup(g);
            }
        }

        private string GetTotalStatString(Unit[] garrisons)
        {
            if (garrisons.Length == 0)
                return string.Empty;

            var format = "{0}: {1}";
            var sb = new StringBuilder();

            var defName = Prosper.Localization.Localize.GetAttributeName(Attrib.DefenseFirepower);
            var bmbName = Prosper.Localization.Localize.GetAttributeName(Attrib.BombardmentFirepower);
            var capName = Prosper.Localization.Localize.GetAttributeName(Attrib.CapitalFirepower);
            var supName = Prosper.Localization.Localize.GetAttributeName(Attrib.SuppressionFirepower);

            // The penalty shown is read from the first unit alone; for example, 0.1 is printed as
            // 0.9 in percent format.
            var masteryPenalty = 1 - garrisons[0].GarrisonDefensePenalty;

            sb.AppendLine("Total Hangar Stats");
            sb.AppendLine(string.Format("({0} hangar penalty):", masteryPenalty.ToString("P")));

            // Each firepower type is summed across all units and printed only when the total is
            // positive.
            var defTot = garrisons.Sum(u => u.DefenseFirepower);
            if (defTot > 0)
            {
                sb.AppendLine(string.Format(format, defName, defTot));
            }

            var bmbTot = garrisons.Sum(u => u.BombardmentFirepower);
            if (bmbTot > 0)
            {
                sb.AppendLine(string.Format(format, bmbName, bmbTot));
            }

            var capTot = garrisons.Sum(u => u.CapitalFirepower);
            if (capTot > 0)
            {
                sb.AppendLine(string.Format(format, capName, capTot));
            }

            var supTot = garrisons.Sum(u => u.SuppressionFirepower);
            if (supTot > 0)
            {
                sb.AppendLine(string.Format(format, supName, supTot));
            }

            return sb.ToString();
        }
        #region Station Garrison

        /// <summary>
        /// Each handler ignores the station and request it is given and rebuilds from the stored
        /// cell, so Setup must have run before any of these events fire.
        /// </summary>
        private void StationHandler_StationGarrisonChanged(Station station)
        {
            Setup(_cell);
        }

        private void StationHandler_UnitProductionComplete(Station station, Starborne.Commons.ClientObjects.Requests.UnitProductionRequest productionRequest)
        {
            Setup(_cell);
        }

        private void StationHandler_UnitProductionDelivered(Station station, Starborne.Commons.ClientObjects.Requests.UnitProductionRequest productionRequest, int numDelivered)
        {
            Setup(_cell);
        }

        #endregion
    }
}
